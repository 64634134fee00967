using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A card on the board. Its timer runs only while it upgrades into one of its follow-up cards.
/// </summary>
public class UpgradeCard : TimedCard
{
    public const int RandomUpgradeID = -98;

    [Header("Upgrade Card Components")]
    [SerializeField] private UpgradeCardGFX gfx;
    [SerializeField] private SpriteRenderer endangeredWarning;

    public UpgradeCardSO Data;
    public bool IsDraggable = true;

    private GameManager _gameManager;
    private UpgradeCardSO _upgradingTo;
    private UpgradeCardSO _randomUpgrade;
    private int _incubatorIndex;
    private readonly List<int> _endangeredBy = new List<int>();

    /// <summary>
    /// A card offered in a dock that is not in the card table: the zone increase or the random card.
    /// </summary>
    public static UpgradeCardSO CreateOffer(int id, string nameLocKey, ESectorType sector, Sprite sprite)
    {
        UpgradeCardSO offer = ScriptableObject.CreateInstance<UpgradeCardSO>();
        offer.Id = id;
        offer.NameLocKey = nameLocKey;
        offer.SectorType = sector;
        offer.Sprite = sprite;
        return offer;
    }

    /// <summary>
    /// A newly made card: on top of InitBasic it pays out its bonus, adds its event chances, and a
    /// win card ends the game.
    /// </summary>
    public void Init(GameManager gameManager, UpgradeCardSO data)
    {
        InitBasic(gameManager, data);

        _gameManager.Resources.AddResources(Data.UpgradeBonus, transform);
        if (Data.UpgradeBonusEmissions != 0)
        {
            _gameManager.AddEmissions(Data.UpgradeBonusEmissions, transform.position);
        }

        if (Data.EventChancesOnCreated != null)
        {
            foreach (EventChance eventChance in Data.EventChancesOnCreated)
            {
                _gameManager.AddEventToPool(eventChance.EventId, eventChance.Chance);
            }
        }

        if (Data.Id == _gameManager.InitData.FrackingId)
        {
            _gameManager.NumFrackingOnBoard++;
        }

        if (Data.Rarity == ERarity.Win)
        {
            _gameManager.EndGame(this);
        }
    }

    /// <summary>
    /// A card restored from a save: set up without the effects of being made.
    /// </summary>
    public void InitBasic(GameManager gameManager, UpgradeCardSO data)
    {
        _gameManager = gameManager;
        Data = data;
        Init(Data.GetName());
        gfx.Init(gameManager, data);
        ShowInSector(false);
        endangeredWarning.color = gameManager.InitData.WarningColor;
        _endangeredBy.AddRange(gameManager.GetEndangeredBy(Data.Id));
        endangeredWarning.gameObject.SetActive(_endangeredBy.Count > 0);

        TimerOn = false;
        if (Data.UpgradeRandom)
        {
            _incubatorIndex = Random.Range(0, Data.UpgradesTo.Length);
        }
    }

    public UpgradeCardSO[] GetPossibleUpgrades()
    {
        if (Data.UpgradesTo == null)
        {
            return Array.Empty<UpgradeCardSO>();
        }

        if (Data.UpgradeRandom)
        {
            return new[] { GetRandomUpgrade() };
        }

        return Array.ConvertAll(Data.UpgradesTo, _gameManager.GetCardDataByID);
    }

    /// <summary>
    /// The random card stands for the follow-up picked in advance, with its price and time but not
    /// its face.
    /// </summary>
    private UpgradeCardSO GetRandomUpgrade()
    {
        UpgradeCardSO target = _gameManager.GetCardDataByID(Data.UpgradesTo[_incubatorIndex]);
        if (_randomUpgrade == null)
        {
            _randomUpgrade = CreateOffer(RandomUpgradeID, "random_incubator_card", target.SectorType, _gameManager.CardData.incubatorSprite);
        }

        _randomUpgrade.SectorType = target.SectorType;
        _randomUpgrade.UpgradeCostCurrent = target.UpgradeCostCurrent;
        _randomUpgrade.UpgradeTime = target.UpgradeTime;
        return _randomUpgrade;
    }

    /// <summary>
    /// The coins are already paid: they must cover the price, which then rises for the next buyer.
    /// </summary>
    public override void StartUpgrading(Resources resources, int id)
    {
        UpgradeCardSO target = _gameManager.GetCardDataByID(id == RandomUpgradeID ? Data.UpgradesTo[_incubatorIndex] : id);
        if (!target.EnoughResourcesToUpgrade(resources))
        {
            return;
        }

        target.IncreaseUpgradeCost(_gameManager.InitData.CostMultiplicator);
        StartTimer(target);
    }

    private void StartTimer(UpgradeCardSO target)
    {
        _upgradingTo = target;
        RestartTimer(target.UpgradeTime);
        TimerOn = true;
        gfx.ShowCog(true);
    }

    /// <summary>
    /// Null while the random card is on its way, so what it becomes stays a surprise.
    /// </summary>
    public UpgradeCardSO GetUpgradingTo()
    {
        return Data.UpgradeRandom ? null : _upgradingTo;
    }

    protected override void EndTimerTick()
    {
        base.EndTimerTick();
        TimerOn = false;
        gfx.ShowCog(false);
        UpgradeCardSO target = _upgradingTo;
        _upgradingTo = null;
        if (Data.UpgradeRandom)
        {
            _incubatorIndex = Random.Range(0, Data.UpgradesTo.Length);
        }

        PlayUpgradeSound();
        _gameManager.CloseInfoPanelFor(this);
        if (Data.ReplacedByUpgrade)
        {
            _gameManager.ReplaceUpgradeCard(this, target.Id);
        }
        else
        {
            _gameManager.SpawnUpgradeCard(target.Id, ESpawnType.Upgrade, transform.position);
        }
    }

    private void PlayUpgradeSound()
    {
        bool special = Data.ReplacedByUpgrade;
        switch (Data.SectorType)
        {
            case ESectorType.Industry:
                SoundManager.Play(special ? EAudioClip.G_Industry_Upgrade_Special : EAudioClip.G_Industry_Upgrate);
                break;
            case ESectorType.People:
                SoundManager.Play(special ? EAudioClip.G_People_Upgrade_Special : EAudioClip.G_People_Upgrade);
                break;
            case ESectorType.Ecosystems:
                SoundManager.Play(special ? EAudioClip.G_Ecosystem_Upgrade_Special : EAudioClip.G_Ecosystem_Upgrade);
                break;
            case ESectorType.Science:
                SoundManager.Play(special ? EAudioClip.G_Science_Upgrade_Special : EAudioClip.G_Science_Upgrade);
                break;
        }
    }

    public bool IsCardActive()
    {
        return _gameManager.GetSectorByType(Data.SectorType).IsCardInSector(this);
    }

    /// <summary>
    /// Outside its sector's area the card counts for nothing and is shown grey, as it is from
    /// InitBasic until its sector takes it in.
    /// </summary>
    public void ShowInSector(bool inSector)
    {
        gfx.SaturationTo(inSector ? 1f : 0.3f);
    }

    /// <summary>
    /// A dragged card is drawn above the others.
    /// </summary>
    public void ChangeDragState(bool dragging)
    {
        SortingGroup.sortingOrder = dragging ? 100 : 1;
    }

    public void SetGameEnded()
    {
        IsDraggable = false;
        gfx.ShowCog(false);
    }

    public void AddEndangeredBy(int eventID)
    {
        _endangeredBy.Add(eventID);
        endangeredWarning.gameObject.SetActive(true);
    }

    public void RemoveEndangeredBy(int eventID)
    {
        _endangeredBy.Remove(eventID);
        endangeredWarning.gameObject.SetActive(_endangeredBy.Count > 0);
    }

    /// <summary>
    /// Runs for a destroyed card and for one replaced by its upgrade, before the card that may take
    /// its slot spawns: its destroy events spawn from it, and the grid, the sector and the game's
    /// counters let go of it.
    /// </summary>
    public override void RemoveFromBoard()
    {
        IsSelectable = false;
        _gameManager.CloseInfoPanelFor(this);
        _gameManager.BoardController.Remove(this);
        _gameManager.GetSectorByType(Data.SectorType).RemoveCardFromSector(this, false);

        if (Data.Id == _gameManager.InitData.FrackingId)
        {
            _gameManager.NumFrackingOnBoard--;
        }

        if (Data.Id == _gameManager.InitData.Industry20Id)
        {
            _gameManager.Industry20Destroyed = true;
        }

        if (Data.OnDestroyedEvents != null)
        {
            foreach (int eventID in Data.OnDestroyedEvents)
            {
                _gameManager.SpawnEventCard(eventID, new EventSpawnInfo(Data.Id, EEventSpawnType.FromCard));
            }
        }
    }

    public CardSaveData GetSaveData()
    {
        return new CardSaveData
        {
            CardId = Data.Id,
            Timer = CurrentTime,
            TimerRunning = TimerOn,
            TimerMax = CurrentMaxTime,
            UpgradingID = TimerOn ? _upgradingTo.Id : 0,
            IncubatorIndex = _incubatorIndex
        };
    }

    public void Load(CardSaveData save)
    {
        _incubatorIndex = save.IncubatorIndex;
        if (save.TimerRunning)
        {
            StartTimer(_gameManager.GetCardDataByID(save.UpgradingID));
            CurrentMaxTime = save.TimerMax;
            CurrentTime = save.Timer;
        }
    }

    public override string GetName()
    {
        return Data.GetName();
    }

    /// <summary>
    /// The card's encyclopedia entry, whose key follows the name key.
    /// </summary>
    public override string ToString()
    {
        return (LocalizedString)Data.NameLocKey.Replace("card_name", "card_enc_entry");
    }
}
