using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// One of the four sectors. Its timer is either a production cycle of one round at the speed of
/// the cards in its area, or, while it builds a card, that card's upgrade time at speed 1.
/// </summary>
public class SectorCard : TimedCard
{
    public const int ZoneIncreaseID = -99;

    [Header("Sector")]
    public SectorCardSO Data;
    public SectorActiveArea ActiveArea;

    private GameManager _gameManager;
    private readonly List<UpgradeCard> _cards = new List<UpgradeCard>();
    private UpgradeCardSO _zoneIncrease;
    private UpgradeCardSO _upgradingTo;
    private int _numAreaUpgrades;
    private float _accumEmissions;
    private bool _firstCardGenerated;

    public bool SectorActive => CurrentTimerSpeed > 0;

    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        Init(Data.GetName());
        ActiveArea.Init(gameManager.BoardController);

        _zoneIncrease = UpgradeCard.CreateOffer(ZoneIncreaseID, "sector_zone_increase", Data.Type, gameManager.CardData.zoneIncreaseSprite);
        _zoneIncrease.UpgradeCostBase = Data.StartingZoneIncreaseCost;
        _zoneIncrease.Init();

        CurrentMaxTime = gameManager.InitData.OneTimerTick;
    }

    /// <summary>
    /// Game speed of production: the sector's own speed times the summed speed of its cards, one
    /// resource per round at speed 1.
    /// </summary>
    private float ProductionSpeed()
    {
        float speed = 0;
        foreach (UpgradeCard card in _cards)
        {
            speed += card.Data.Speed;
        }

        return Data.StartingSpeed * speed;
    }

    public float GetResourcesPerSecond()
    {
        return ProductionSpeed() / _gameManager.InitData.OneTimerTick;
    }

    /// <summary>
    /// A card's Emissions are per round, whatever the production speed.
    /// </summary>
    public float GetEmissionsPerSecond()
    {
        int emissions = 0;
        foreach (UpgradeCard card in _cards)
        {
            emissions += card.Data.Emissions;
        }

        return emissions / _gameManager.InitData.OneTimerTick;
    }

    /// <summary>
    /// Nothing while a card is being built; the starting card, and once the first card has come
    /// the zone increase.
    /// </summary>
    public List<UpgradeCardSO> GetPossibleUpgrades()
    {
        if (_upgradingTo != null)
        {
            return null;
        }

        List<UpgradeCardSO> cards = new List<UpgradeCardSO> { Data.StartingCard };
        if (_firstCardGenerated)
        {
            cards.Add(_zoneIncrease);
        }

        return cards;
    }

    /// <summary>
    /// The coins are already paid: they must cover the price, which then rises for the next buyer.
    /// A zone increase is at once; a card is built over its upgrade time, pausing production.
    /// </summary>
    public override void StartUpgrading(Resources resources, int id)
    {
        UpgradeCardSO card = id == ZoneIncreaseID ? _zoneIncrease : _gameManager.GetCardDataByID(id);
        if (!card.EnoughResourcesToUpgrade(resources))
        {
            return;
        }

        if (id == ZoneIncreaseID)
        {
            IncreaseZone();
            SoundManager.Play(EAudioClip.G_Increase_Zone);
            return;
        }

        card.IncreaseUpgradeCost(_gameManager.InitData.CostMultiplicator);
        StartBuilding(card);
    }

    /// <summary>
    /// The new row is where cards land when the sector is full, so the sector's own cards already
    /// lying there join it.
    /// </summary>
    private void IncreaseZone()
    {
        ActiveArea.IncreaseSize();
        _zoneIncrease.IncreaseUpgradeCost(_gameManager.InitData.CostMultiplicator);
        _numAreaUpgrades++;

        foreach (CardBase cardBase in ActiveArea.GetCardsInArea())
        {
            UpgradeCard card = (UpgradeCard)cardBase;
            if (card.Data.SectorType == Data.Type && !IsCardInSector(card))
            {
                AddCardToSector(card);
            }
        }
    }

    private void StartBuilding(UpgradeCardSO card)
    {
        _upgradingTo = card;
        RestartTimer(card.UpgradeTime);
    }

    protected override void EndTimerTick()
    {
        base.EndTimerTick();
        if (_upgradingTo != null)
        {
            UpgradeCardSO card = _upgradingTo;
            _upgradingTo = null;
            _firstCardGenerated = true;
            CurrentMaxTime = _gameManager.InitData.OneTimerTick;
            RefreshSpeed();
            _gameManager.SpawnUpgradeCard(card.Id, ESpawnType.Upgrade, transform.position);
            return;
        }

        Produce();
    }

    /// <summary>
    /// People live on production: with none left they starve instead of growing. Emissions of a
    /// cycle are its share of the per-round emissions, kept until whole.
    /// </summary>
    private void Produce()
    {
        if (Data.Type == ESectorType.People && !_gameManager.Resources.HasEnoughResource(EResource.Production))
        {
            _gameManager.SpawnEventCard(Utility.HungerEventID, new EventSpawnInfo(EEventSpawnType.Hunger));
        }
        else
        {
            _gameManager.Resources.AddResources(Data.Type.ToResource(), 1, transform);
        }

        _accumEmissions += GetEmissionsPerSecond() * CurrentMaxTime / CurrentTimerSpeed;
        int emissions = (int)_accumEmissions;
        if (emissions != 0)
        {
            _accumEmissions -= emissions;
            _gameManager.AddEmissions(emissions, transform.position);
        }
    }

    private void RefreshSpeed()
    {
        if (_upgradingTo == null)
        {
            SetTimerSpeed(ProductionSpeed());
        }
    }

    public bool IsSectorFull()
    {
        return ActiveArea.IsFull();
    }

    public Vector3 GetEmptyPositionInSector()
    {
        return ActiveArea.GetSlotWorldPosition(ActiveArea.GetEmptySlot());
    }

    public Vector3 GetPositionUnderSector()
    {
        return ActiveArea.GetSlotWorldPosition(ActiveArea.GetSlotUnder());
    }

    public bool HasCards()
    {
        return _cards.Count > 0;
    }

    public bool IsCardInSector(UpgradeCard card)
    {
        return _cards.Contains(card);
    }

    public void AddCardToSector(UpgradeCard card)
    {
        _cards.Add(card);
        card.ShowInSector(true);
        RefreshSpeed();
    }

    /// <summary>
    /// A card the player moved out stays on the board greyed out; a card leaving the board is only
    /// dropped.
    /// </summary>
    public void RemoveCardFromSector(UpgradeCard card, bool byUser)
    {
        _cards.Remove(card);
        if (byUser)
        {
            card.ShowInSector(false);
        }

        RefreshSpeed();
    }

    public SectorSaveData GetSaveData()
    {
        return new SectorSaveData
        {
            SectorType = Data.Type,
            NumAreaUpgrades = _numAreaUpgrades,
            AccumEmissions = _accumEmissions,
            FirstCardGenerated = _firstCardGenerated,
            Timer = CurrentTime,
            UpgradingID = _upgradingTo != null ? _upgradingTo.Id : 0
        };
    }

    /// <summary>
    /// Replays the zone increases with their price rises. GameManager restores the timer last,
    /// after the loaded cards have set the speed.
    /// </summary>
    public void Load(SectorSaveData save)
    {
        for (int i = 0; i < save.NumAreaUpgrades; i++)
        {
            IncreaseZone();
        }

        _accumEmissions = save.AccumEmissions;
        _firstCardGenerated = save.FirstCardGenerated;
        if (save.UpgradingID != 0)
        {
            StartBuilding(_gameManager.GetCardDataByID(save.UpgradingID));
        }
    }

    public override string GetName()
    {
        return Data.GetName();
    }

    public override string ToString()
    {
        float round = _gameManager.InitData.OneTimerTick;
        return (GetResourcesPerSecond() * round).ToString("F1") + " " + Data.Type.ToResource().GetSpriteString() + "\n"
               + (string)(LocalizedString)"emissions_per_season" + Mathf.RoundToInt(GetEmissionsPerSecond() * round) + "<sprite=3>";
    }
}
