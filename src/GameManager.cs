/*
 * Runs one play session of the board. Awake connects the scene components to this manager, seeds
 * the random event pool from card data, and then either starts a new game with the industry
 * starting upgrade or restores a save. Update advances a scaled clock each frame; when the clock
 * reaches InitData.OneTimerTick a round ends, which may roll random events and moves waiting
 * events into the pool. Upgrade and event cards are created, tracked in _cards and _events, and
 * removed here, keeping endangered-card links and resource consumers in step. Pause, tipping point
 * and end-game paths stop the timer and gate keys through _acceptInput, and losing focus writes a
 * save.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class GameManager : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] public InitSO InitData;
    [SerializeField] public ColorSchemes ColorSchemes;
    [SerializeField] public EventIcons EventIcons;
    [SerializeField] public CardDataManagerSO CardData;
    
    [Header("Scene Elements")]
    public TimeManager TimeManager;
    public TutorialManager TutorialManager;
    public LeftInfoPanel LeftInfoPanel;
    public BoardController BoardController;
    public ResourcesController Resources;
    public TippingPointPopup TippingPointPopup;
    public CameraMovement CameraMovement;
    public EmissionsCard EmissionCard;
    public EventArea EventArea;
    public Material PatternHcMat;
    public MeshRenderer BgPattern;
    public GameObject HcModeIndicator;
    
    [Header("Board Elements")]
    public RoundCounter RoundCounter;
    public List<SectorCard> Sectors;
    public CardSnapshotUtil CardSnapshotUtil;

    /// <summary>
    /// Every live upgrade and event card. Spawning, replacing and removing keep these lists in step
    /// with the scene, and lookups, saving and endangered-card bookkeeping read from them.
    /// </summary>
    private readonly List<UpgradeCard> _cards = new List<UpgradeCard>();
    private readonly List<EventCard> _events = new List<EventCard>();
    /// <summary>
    /// Update refills these buffers from the lists each frame and walks the buffers instead of the
    /// lists. Each walk stops at the first null slot.
    /// </summary>
    UpgradeCard[] _cardsCache = new UpgradeCard[99];
    EventCard[] _eventsCache = new EventCard[199];
    
    [Header("Prefabs")]
    public EventCard EventCardPrefab;
    public UpgradeCard UpgradeCardPrefab;
    
    [Header("UI")]
    public NewCardNotification NewCardPopUp;
    public PauseMenu PauseMenu;
    public GameEndManager GameEnd;
    public GameObject HamburgerButton;
    
    /// <summary>
    /// _currentTime is the scaled number of seconds into the current round and goes back to 0 when
    /// the round ends. _elapsedTicks counts finished rounds and is exposed as CurrentRound.
    /// </summary>
    private float _currentTime;
    private int _elapsedTicks;
    /// <summary>
    /// Maps each event that may spawn at random to its chance per roll. _waitingForEventPool holds
    /// events whose ChanceStartSeason has not yet been passed; CheckWaitingEvents moves them into
    /// the pool.
    /// </summary>
    private readonly Dictionary<EventCardSO, float> _currentEventPool = new Dictionary<EventCardSO, float>();
    private readonly List<EventCardSO> _waitingForEventPool = new List<EventCardSO>();
    /// <summary>
    /// Rounds in a row in which the random roll spawned nothing. RandomlySpawnEvents uses it to
    /// lower the roll threshold and resets it when something spawns.
    /// </summary>
    private int _roundsWithoutEvent;

    /// <summary>
    /// Save and Load persist all three values. Update reads NumFrackingOnBoard only to advance
    /// RoundsWith3Fracking.
    /// </summary>
    [HideInInspector] public bool Industry20Destroyed;
    [HideInInspector] public int NumFrackingOnBoard;
    [HideInInspector] public int RoundsWith3Fracking;
    
    public UnityEvent CardBoughtEvent;
    
    /// <summary>
    /// This flag is static, so it keeps its value across a scene load. Awake clears it before
    /// calling Load, so the next scene start is a new game unless the flag is set again.
    /// </summary>
    public static bool LoadFromSaveFile = false;

    /// <summary>
    /// _isInGameOver lets EndGame run only once and stops saving on focus loss. _acceptInput gates
    /// the Space and Escape keys in Update.
    /// </summary>
    private bool _isInGameOver;
    private bool _acceptInput = false;

    public Resources GetCurrentResources()
    {
        // Adds the resources controller's amounts to what the left info panel reports, using the
        // Resources addition operator.
        return Resources.GetCurrentResources() + LeftInfoPanel.GetCurrentResources();
    }

    public Dictionary<EventCardSO,float> EventChances => _currentEventPool;

    public float RoundsWithoutEvent => _roundsWithoutEvent;

    public float CurrentRoundTimer => _currentTime;

    public int CurrentRound => _elapsedTicks;

    private void Awake()
    {
        // Controllers are initialised before the sectors, the emission card and the event loop,
        // all of which are given this manager.
        BoardController.Init(this);
        Resources.Init(this);
        LeftInfoPanel.Init(this);
        TimeManager.Init(InitData);
        PauseMenu.Init(this);
        TippingPointPopup.Init(this);
        NewCardPopUp.Init(this);

        // Registers card 100 under the industry sector with the save manager, passing the total
        // card count. SpawnUpgradeCard makes the same call for each card it spawns.
        SaveManager.AddCard(100, ESectorType.Industry, "Industry 20th century", CardData.Cards.Length);

        RoundCounter.Init(this);

        foreach (SectorCard sector in Sectors)
        {
            sector.Init(this);
        }

        EmissionCard.Init(this,InitData.MaxEmissions, CardData.GetEmissionEvents());
        
        // Events tied to a threshold, or with an initial chance of 0 or below, never enter the
        // pool here. Events with ChanceStartSeason 0 join the pool at once, and the rest wait for
        // CheckWaitingEvents.
        foreach (EventCardSO card in CardData.Events)
        {
            if(card.IsConnectedToThreshold)
                continue;
            if (card.InitialChance <= 0f)
            {
                continue;
            }

            if (card.ChanceStartSeason == 0)
            {
                AddEventToPool(card, card.InitialChance);
            }
            else
            {
                _waitingForEventPool.Add(card);
            }
        }

        EventArea.Init();

        
        // Every upgrade card asset is initialised on each scene start, before Load reapplies any
        // saved price increases.
        foreach (UpgradeCardSO card in CardData.Cards)
        {
            card.Init();
        }

        // New game only: if the tutorial was seen or hardcore mode is on, the industry starting
        // card's base cost is taken from the starting resources and that card starts upgrading at
        // once. Otherwise nothing is dealt here.
        if (!LoadFromSaveFile)
        {
            if (TutorialManager.TutorialSeen() || GameSettings.HardcoreModeOn)
            {
                SectorCard industrySector = GetSectorByType(ESectorType.Industry);
                Resources startingResources = GameSettings.HardcoreModeOn
                    ? InitData.StartingResourcesHC
                    : InitData.StartingResources;
                Resources.SetStartingResources(startingResources -
                                               industrySector.Data.StartingCard.UpgradeCostBase);
                industrySector.StartUpgrading(industrySector.Data.StartingCard.UpgradeCostBase, industrySector.Data.StartingCard.Id);
            }
        }

        // Load runs after the new-game branch and before the hardcore check below, so a loaded
        // HardcoreModeOn value decides the background and indicator.
        if (LoadFromSaveFile)
        {
            LoadFromSaveFile = false;
            Load();
        }

        if (GameSettings.HardcoreModeOn)
        {
            BgPattern.material = PatternHcMat;
        }
        HcModeIndicator.SetActive(GameSettings.HardcoreModeOn);
        
        // Keys are accepted only once setup has finished.
        CameraMovement.SetCanMove(true);
        _acceptInput = true;
    }

    public void SetOnlyIndustryInteractable()
    {
        // Only the industry sector stays selectable. Unlike SetInteractability, this leaves
        // BoardController.BoardInteractable unchanged.
        foreach (SectorCard sector in Sectors)
        {
            sector.IsSelectable = sector.Data.Type == ESectorType.Industry;
        }
        
        EmissionCard.IsSelectable = false;

        foreach (ResourceCard resource in Resources.Resources)
        {
            resource.IsSelectable = false;
        }

        RoundCounter.IsSelectable = false;
    }

    public int GetEmissionsPerSeason()
    {
        // Each sector's rate per second is multiplied by the round length and rounded on its own
        // before summing. For example, 0.35 per second over a 10 s round gives 3.5, which
        // Mathf.RoundToInt turns into 4.
        int res = 0;
        foreach (SectorCard sector in Sectors)
        {
            res += Mathf.RoundToInt(sector.GetEmissionsPerSecond() * InitData.OneTimerTick);
        }
        
        return res;
    }

    public float GetResourcePerSeason(EResource resource)
    {
        switch (resource)
        {
            // Production combines the industry and ecosystems sectors. People and Science each
            // come from their one sector, and any other resource gives 0.
            case EResource.Production:
                SectorCard industry = GetSectorByType(ESectorType.Industry);
                SectorCard ecosystems = GetSectorByType(ESectorType.Ecosystems);
                return (industry.GetResourcesPerSecond() + ecosystems.GetResourcesPerSecond()) *
                       InitData.OneTimerTick;
            case EResource.People:
                SectorCard people = GetSectorByType(ESectorType.People);
                return people.GetResourcesPerSecond() * InitData.OneTimerTick;
            case EResource.Science:
                SectorCard science = GetSectorByType(ESectorType.Science);
                return science.GetResourcesPerSecond() * InitData.OneTimerTick;
            default:
                return 0;
        }
    }

    public void SetInteractability(bool interactable)
    {
        // Sets one flag for sectors, the emission card, resource cards, the round counter and the
        // board; SetOnlyIndustryInteractable is the narrower variant.
        foreach (SectorCard sector in Sectors)
        {
            sector.IsSelectable = interactable;
        }

        EmissionCard.IsSelectable = interactable;
        
        foreach (ResourceCard resource in Resources.Resources)
        {
            resource.IsSelectable = interactable;
        }

        RoundCounter.IsSelectable = interactable;
        BoardController.BoardInteractable = interactable;
    }

    private void Update()
    {
        // Keys are read before the pause check, so Space can restart a stopped timer.
        if (Input.GetKeyUp(KeyCode.Space) && _acceptInput)
        {
            TimeManager.SwitchTimer();
        }

        if (Input.GetKeyUp(KeyCode.Escape) && _acceptInput && !PauseMenu.IsOpen)
        {
            PauseGame();
        }

        if (TimeManager.CurrentTimeScale == 0f)
        {
            return;
        }
        
        // The game clock runs at 1.5 times the TimeManager scale. At scale 1 and 60 fps, each
        // frame adds 1/60 × 1.5 = 0.025 s.
        float deltaTime = Time.deltaTime * TimeManager.CurrentTimeScale * 1.5f;
        _currentTime += deltaTime;

        RoundCounter.UpdateTime(_elapsedTicks, _currentTime);
        
        if (_currentTime >= InitData.OneTimerTick)
        {

            // Counts consecutive rounds that end with three or more fracking cards; any round with
            // fewer resets the count to 0.
            if (NumFrackingOnBoard >= 3)
            {
                RoundsWith3Fracking++;
            }
            else
            {
                RoundsWith3Fracking = 0;
            }
            
            // Random events start only once _elapsedTicks is above 5. In normal mode they roll
            // only on even counts (6, 8, 10, …); in hardcore mode they roll every round.
            if (_elapsedTicks > 5)
            {
                if (GameSettings.HardcoreModeOn || (_elapsedTicks % 2 == 0))
                {
                    RandomlySpawnEvents();
                }
            }

            // This runs before the roll of the next round and before _elapsedTicks increases. An
            // event with ChanceStartSeason 3 joins the pool when a round ends with _elapsedTicks
            // at 4.
            CheckWaitingEvents();
            
            // Time past OneTimerTick in the frame that ends the round is dropped, not carried into
            // the next round.
            _currentTime = 0f;
            _elapsedTicks++;
            RoundCounter.OnRoundChanged.Invoke();
            EmissionCard.OnRound();

            int tick = _elapsedTicks;
            // The achievement is checked for round counts 70 to 73, not only 70, and is unlocked
            // only if it is not already complete.
            if (tick >= 70 && tick <= 73)
            {
                if (!(BeeServices.AchievementComplete(AchievementNames.ClimateExplorer)))
                    BeeServices.UnlockAchievement(AchievementNames.ClimateExplorer);
            }
        }

        // Sectors and cards get the scaled delta every running frame, including the frame that
        // ends a round.
        foreach (SectorCard sector in Sectors)
        {
            sector.UpdateTime(deltaTime);
        }

        _cards.CopyListToArray(_cardsCache);
        for (int i = 0; i < _cardsCache.Length; i++)
        {
            UpgradeCard card = _cardsCache[i];
            if(card == null)
                break;

            card.UpdateTime(deltaTime);
        }
        
        _events.CopyListToArray(_eventsCache);
        for (int i = 0; i < _eventsCache.Length; i++)
        {
            EventCard card = _eventsCache[i];
            if(card == null)
                break;

            card.UpdateTime(deltaTime);
        }
    }

    /// <summary>
    /// Waiting events are gathered into a list created only when needed and removed after the loop,
    /// because removing inside the index loop would skip the entry after each removal.
    /// </summary>
    private void CheckWaitingEvents()
    {
        List<EventCardSO> removed = null;
        
        for(int i = 0; i < _waitingForEventPool.Count; i++)
        {
            EventCardSO waitingCard = _waitingForEventPool[i];
            if (_elapsedTicks > waitingCard.ChanceStartSeason)
            {
                AddEventToPool(waitingCard, waitingCard.InitialChance);
                removed ??= new List<EventCardSO>();
                removed.Add(waitingCard);
            }
        }
        
        if(removed != null)
        {
            foreach (EventCardSO eventCardSo in removed)
            {
                _waitingForEventPool.Remove(eventCardSo);
            }
        }
    }

    public void EndGame(CardBase card)
    {
        // A second call, for example from another game-over card, returns here, so streaks and
        // stats change once per game.
        if (_isInGameOver)
        {
            return;
        }
        
        // Stops any drag and ends every upgrade card before input, camera, timer and menu button
        // are shut down.
        BoardController.StopDrag(null);
        
        foreach (UpgradeCard c in _cards)
        {
            c.SetGameEnded();
        }

        BoardController.BoardInteractable = false;
        CameraMovement.SetCanMove(false);
        TimeManager.StopTimer();
        TimeManager.HideTimePanel();
        HamburgerButton.gameObject.SetActive(false);

        // Only a card whose exact runtime type is UpgradeCard counts as a win. Any other CardBase,
        // including a subclass of UpgradeCard, counts as a loss.
        bool won = card.GetType() == typeof(UpgradeCard);
        if (won)
        {
            SaveManager.CurrentStreak++;
            // Stats are written only when the current streak sets a new maximum. The global stat
            // and streak achievement are also updated only while that maximum is 20 or less.
            if ( SaveManager.MaxStreak < SaveManager.CurrentStreak )
            {
                SaveManager.MaxStreak = SaveManager.CurrentStreak;
                BeeServices.SetStat(StatNames.WinStreak_Stat, SaveManager.MaxStreak);
                if( SaveManager.MaxStreak <= 20 )
                {
                    BeeServices.SetGlobalStat(StatNames.WinAggregate_Stat, 1);
                    BeeServices.SetStat(StatNames.WinStreak_Stat, SaveManager.MaxStreak);
                    BeeServices.IncrementAchievement(AchievementNames.WinStreak, 1, SaveManager.MaxStreak, 20);
                }
            }
        }
        else
        {
            SaveManager.CurrentStreak = 0;
        }

        // The profile keeps the streak, and the mid-game save file is deleted, so a finished game
        // cannot be loaded again.
        SaveManager.SaveProfile();
        SaveManager.DeleteSaveFile();

        _isInGameOver = true;
        _acceptInput = false;

        SoundManager.FadeOutMusic(3f);
        SoundManager.Play( won ? EAudioClip.G_WIN : EAudioClip.G_LOOSE );

        string easterEgg = string.Empty;

        string message;
        if (won)
        {
            // The win text key comes from the winning card's name key without its prefix:
            // "card_name/x" becomes "winning_conditions/winning_x".
            message = LocalizationManager.GetTranslation("winning_conditions/winning_" + ((UpgradeCard)card).Data.NameLocKey.Replace("card_name/", ""));
            
            // Only the first easter-egg card on the board, in InitData order, adds text; the loop
            // stops after it.
            foreach (int easterEggCardID in InitData.EasterEggCards)
            {
                if (IsCardOnBoard(easterEggCardID))
                {
                    easterEgg += LocalizationManager.GetTranslation("winning_conditions/winning_and_" + GetCardDataByID(easterEggCardID).NameLocKey.Replace("card_name/", ""));
                    break;
                }
            }
        }
        else
        {
            message = LocalizationManager.GetTranslation("lost_text2");
        }
            
        // A fractional round count for the end screen. At 40 finished rounds and 5 s into a 10 s
        // round, this gives 40.5.
        float rounds = _elapsedTicks + _currentTime / InitData.OneTimerTick;
        // The camera zooms for 3 s to a point a third of a card height below the card, and the end
        // screen opens only when the zoom completes.
        CameraMovement.ZoomTo(card.NextTargetPosition + Vector3.down * (Utility.CardHeight/3),3f,
            () => { GameEnd.Open(this, card, won, rounds, message, easterEgg); });
        
        LeftInfoPanel.SetGameOver();
    }

    public void ResumeGame()
    {
        // Uses TimeManager's resume-to-last-scale path; ResumeGamePauseMenu uses the pause-menu
        // resume instead. Both re-enable keys and the menu button.
        _acceptInput = true;
        TimeManager.ResumeToLastTimeScale();
        TimeManager.ShowTimePanel();
        HamburgerButton.gameObject.SetActive(true);
    }

    public void ResumeGamePauseMenu()
    {
        TimeManager.ResumeAfterPauseMenu();
        TimeManager.ShowTimePanel();
        HamburgerButton.gameObject.SetActive(true);
        _acceptInput = true;
    }

    /// <summary>
    /// Starts the timer and shows the panel and button, but leaves _acceptInput as it is.
    /// </summary>
    public void SetPlaySpeed()
    {
        TimeManager.StartTimer();
        TimeManager.ShowTimePanel();
        HamburgerButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Escape opens this only while the menu is closed. Keys stay off until a resume method turns
    /// them back on.
    /// </summary>
    public void PauseGame()
    {
        TimeManager.StopTimerPauseMenu();
        TimeManager.HideTimePanel();
        PauseMenu.Open(false);
        _acceptInput = false;
    }

    /// <summary>
    /// Like PauseGame, this uses the pause-menu stop, but it leaves _acceptInput unchanged.
    /// </summary>
    public void OpenEncyclopediaAt(int id)
    {
        TimeManager.StopTimerPauseMenu();
        TimeManager.HideTimePanel();
        PauseMenu.OpenEnc(id);
    }

    public void ShowTippingPointEnc(int index)
    {
        TimeManager.StopTimerPauseMenu();
        TimeManager.HideTimePanel();
        PauseMenu.OpenEncTP(index);
    }

    /// <summary>
    /// Uses the plain StopTimer rather than the pause-menu stop, turns keys off, records the
    /// tipping point index, closes the info panel and cancels any drag before the popup shows.
    /// </summary>
    public void ShowTippingPoint(EventCardSO eventData, int index)
    {
        TimeManager.StopTimer();
        TimeManager.HideTimePanel();
        _acceptInput = false;
        HamburgerButton.gameObject.SetActive(false);
        SaveManager.TippingPointReached(index);
        LeftInfoPanel.Close(0.1f);
        SoundManager.Play(EAudioClip.G_Emmisions_limit);
        BoardController.StopDrag(null);
        TippingPointPopup.Show(eventData, index);
    }

    public void AddEmissions(int value, Vector3 sourcePosition)
    {
        EmissionCard.AddEmission(sourcePosition, value);
    }

    private readonly List<EventCardSO> _tempEventsToSpawn = new List<EventCardSO>();

    private void RandomlySpawnEvents()
    {
        _tempEventsToSpawn.Clear();
        
        bool anyEventSpawned = false;
        
        // Filters each pooled event on emission span, being already on the board when not
        // repeatable, round and a chance above 0, then rolls. The ChanceStartSeason check also
        // covers events added through AddEventToPool directly.
        foreach (EventCardSO eventCard in _currentEventPool.Keys)
        {
            if (!eventCard.IsEventInEmissionSpan(EmissionCard.CurrentEmissionsHighLevel))
            {
                continue;
            }
            
            if (IsEventOnBoard(eventCard.Id) && !eventCard.Repeatable)
            {
                continue;
            }

            if (CurrentRound < eventCard.ChanceStartSeason)
            {
                continue;
            }

            if (_currentEventPool[eventCard] <= 0f)
            {
                continue;
            }

            // The threshold drops by EventChanceBias for each dry round. With a chance of 0.1, a
            // bias of 0.05 and 4 dry rounds, the event spawns when the roll is below 0.3.
            if (_currentEventPool[eventCard] >
                Random.Range(0f, 1f) - InitData.EventChanceBias * _roundsWithoutEvent)
            {
                _tempEventsToSpawn.Add(eventCard);
                anyEventSpawned = true;
            }
        }

        // Candidates are reordered by Shuffle before the cap, so which ones survive is not tied to
        // pool order. The cap is 1 below round 12, 2 below round 30, and 3 after that.
        _tempEventsToSpawn.Shuffle();
        int maxEvents = CurrentRound < 12 ? 1 :(CurrentRound < 30 ? 2 : 3);
        for(int i = 0; (i < _tempEventsToSpawn.Count) && (i < maxEvents); i++)
        {
            EventCardSO eventData = _tempEventsToSpawn[i];
            SpawnEventCard(eventData);
        }

        _tempEventsToSpawn.Clear();

        // The cap is at least 1, so a passing candidate always spawns and resets the dry-round
        // count.
        if (anyEventSpawned)
        {
            _roundsWithoutEvent = 0;
        }
        else
        {
            _roundsWithoutEvent++;
        }
    }

    public bool IsEventPermissable(EventCardSO key)
    {
        // Uses the same emission-span and on-board tests as RandomlySpawnEvents, but ignores round
        // and chance.
        return key.IsEventInEmissionSpan(EmissionCard.CurrentEmissionsHighLevel) && (key.Repeatable || !IsEventOnBoard(key.Id));
    }

    /// <summary>
    /// Usable from the inspector context menu. It picks any event in CardData.Events uniformly and
    /// skips pool and board checks.
    /// </summary>
    [ContextMenu("SpawnEvent")]
    public void SpawnRandomEvent()
    {
        SpawnEventCard(CardData.Events[Random.Range(0, CardData.Events.Length)]);
    }

    public void SpawnCardEventPair()
    {
        // Spawns one fixed event and a fixed set of upgrade cards by ID, all with the default
        // spawn type.
        SpawnEventCard(GetEventDataByID(971));

        SpawnUpgradeCard(104);

        SpawnUpgradeCard(107);

        SpawnUpgradeCard(327);

        SpawnUpgradeCard(328);
        
        SpawnUpgradeCard(209);

        SpawnUpgradeCard(204);

        SpawnUpgradeCard(438);
        
        SpawnUpgradeCard(441);
    }

    public void AddEventToPool(int eventID, float probability)
    {
        // Unknown IDs are ignored without logging.
        var eventData = GetEventDataByID(eventID);
        if (eventData == null)
        {
            return;
        }

        AddEventToPool(eventData, probability);
    }
    
    public void AddEventToPool(EventCardSO data, float probability)
    {
        // Chances add up: adding 0.1 to an event at 0.05 gives 0.15. A negative value lowers the
        // chance, and RandomlySpawnEvents skips events at 0 or below.
        if (_currentEventPool.ContainsKey(data))
        {
            _currentEventPool[data] += probability;
        }
        else
        {
            _currentEventPool.Add(data, probability);
        }
    }

    public void SpawnEventCard(int eventID, EventSpawnInfo spawnInfo)
    {
        // A non-repeatable event already on the board is skipped without a message; Load relies on
        // this.
        if (IsEventOnBoard(eventID) && !GetEventDataByID(eventID).Repeatable)
        {
            return;
        }

        EventCardSO eventData = GetEventDataByID(eventID);
        if (eventData == null)
        {
            Debug.LogError($"Event with id {eventID} not found");
            return;
        }

        SpawnEventCard(eventData, spawnInfo);
    }
    
    public void SpawnEventCard(EventCardSO data, EventSpawnInfo spawnInfo = null)
    {
        SaveManager.AddEvent(data.Id);
        Debug.Log("spawning event " + data.NameLocKey);

        Vector3 origin = Vector3.zero;
        // A null spawnInfo counts as None. Hunger and None spawn at the world origin, and a
        // missing source card falls back to the round counter.
        EEventSpawnType spawnType = spawnInfo?.SpawnType ?? EEventSpawnType.None;
        switch (spawnType)
        {
            case EEventSpawnType.Random:
                origin = RoundCounter.transform.position;
                break;
            case EEventSpawnType.FromTippingPoint:
                origin = EmissionCard.transform.position;
                break;
            case EEventSpawnType.FromEvent:
                EventCard card = GetEvent(spawnInfo?.FromID ?? -1);
                if(card != null)
                    origin = card.transform.position;
                else
                    origin = RoundCounter.transform.position;
                break;
            case EEventSpawnType.FromCard:
                UpgradeCard upgradeCard = GetCardByID(spawnInfo?.FromID ?? -1);
                if(upgradeCard != null)
                    origin = upgradeCard.transform.position;
                else
                    origin = RoundCounter.transform.position;
                break;
            case EEventSpawnType.Hunger:
                break;
            case EEventSpawnType.None:
                break;
            default:
                // Reached only for enum values not listed above.
                throw new ArgumentOutOfRangeException();
        }
        
        // The card is parented to this manager, starts at zero scale and joins _events before
        // EventArea places it.
        EventCard eventCard = Instantiate(EventCardPrefab, origin, Quaternion.identity, transform);
        eventCard.Init(this, data, spawnInfo);
        eventCard.transform.localScale = Vector3.zero;
        _events.Add(eventCard);

        EventArea.AddEvent(eventCard);

        // Game-over events shake the camera and lower the music for 5 s; other events play a
        // random spawn sound.
        if (data.IsGameOver())
        {
            CameraMovement.transform.DOShakePosition(0.6f, 7f, 20, 90, false, false);
            SoundManager.FadeOutMusicTemporarily(5f);
            SoundManager.Play(EAudioClip.G_event_spawn_worst);
        }
        else
        {
            SoundManager.PlayRandom(EAudioClipGroup.G_Event_spawn);
        }
        
        // The event stays registered as a consumer of its target resource until RemoveEvent
        // unregisters it with the same ID.
        if (data.EffectsEveryRound.Type == EEffectType.RemoveResource)
        {
            Resources.AddConsumedBy(data.EffectsEveryRound.TargetResource, data.Id);
        }

        // Marks each upgrade card now on the board that either effect targets. Both target lists
        // are walked once either effect removes cards. Cards spawned later are not marked here,
        // but GetEndangeredBy still reports them.
        if (data.EffectAfterDuration.Type == EEffectType.RemoveCard || data.EffectInsolvency.Type == EEffectType.RemoveCard)
        {
            foreach (int cardID in data.EffectAfterDuration.TargetCardID)
            {
                foreach (UpgradeCard upgradeCard in _cards)
                {
                    if (upgradeCard.Data.Id == cardID)
                    {
                        upgradeCard.AddEndangeredBy(data.Id);
                    }
                }
            }
            
            foreach (int cardID in data.EffectInsolvency.TargetCardID)
            {
                foreach (UpgradeCard upgradeCard in _cards)
                {
                    if (upgradeCard.Data.Id == cardID)
                    {
                        upgradeCard.AddEndangeredBy(data.Id);
                    }
                }
            }
        }
        
        // The first event shows a tip at the newest event slot: the starving tip for the hunger
        // event, and the general event tip otherwise.
        if (!TutorialManager.EventTutorialSeen())
        {
            if (data.Id == Utility.HungerEventID)
            {
                TutorialManager.StartPplStarvingTipTutorial(EventArea.GetLastEventPos());
            }
            else
            {
                TutorialManager.StartEventTipTutorial(EventArea.GetLastEventPos());
            }
        }

        // Events spawned by a tipping point also reset the dry-round count used by the random
        // roll.
        if (spawnType == EEventSpawnType.FromTippingPoint)
        {
            _roundsWithoutEvent = 0;
        }
    }

    public void RemoveEvent(EventCard eventCard, bool solved)
    {
        // The card leaves _events at once, so lookups and saves stop seeing it. It is destroyed
        // only after the 0.4 s tween moves it 500 units up.
        _events.Remove(eventCard);
        eventCard.IsSelectable = false;
        EventArea.RemoveEvent(eventCard);
        
        if (eventCard.Data.EffectsEveryRound.Type == EEffectType.RemoveResource)
        {
            Resources.RemoveConsumedBy(eventCard.Data.EffectsEveryRound.TargetResource, eventCard.Data.Id);
        }
        
        // This undoes the endangered marks from SpawnEventCard, using the same rule for which
        // target lists are walked.
        if (eventCard.Data.EffectAfterDuration.Type == EEffectType.RemoveCard || eventCard.Data.EffectInsolvency.Type == EEffectType.RemoveCard)
        {
            foreach (int cardID in eventCard.Data.EffectAfterDuration.TargetCardID)
            {
                foreach (UpgradeCard upgradeCard in _cards)
                {
                    if (upgradeCard.Data.Id == cardID)
                    {
                        upgradeCard.RemoveEndangeredBy(eventCard.Data.Id);
                    }
                }
            }
            
            foreach (int cardID in eventCard.Data.EffectInsolvency.TargetCardID)
            {
                foreach (UpgradeCard upgradeCard in _cards)
                {
                    if (upgradeCard.Data.Id == cardID)
                    {
                        upgradeCard.RemoveEndangeredBy(eventCard.Data.Id);
                    }
                }
            }
        }
        
        eventCard.transform.DOLocalMoveY(eventCard.transform.localPosition.y + 500, 0.4f)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                Destroy(eventCard.gameObject);
            });

        // Only solved disaster events count toward the solved total.
        if (solved && eventCard.Data.EventSubsector == EEventSubSector.Disaster)
        {
            SaveManager.SolveEvent();
        }
    }

    public List<int> GetEndangeredBy(int cardID)
    {
        // Built fresh from the live events. An event that targets the card in both effects, or
        // lists it twice, adds its ID more than once.
        List<int> ids = new List<int>();
        foreach (var tEvent in _events)
        {
            if (tEvent.Data.EffectAfterDuration.Type == EEffectType.RemoveCard)
            {
                foreach (int endDanCardID in tEvent.Data.EffectAfterDuration.TargetCardID)
                {
                    if (cardID == endDanCardID)
                    {
                        ids.Add(tEvent.Data.Id);
                    }
                }
            }
            if (tEvent.Data.EffectInsolvency.Type == EEffectType.RemoveCard)
            {
                foreach (int endDanCardID in tEvent.Data.EffectInsolvency.TargetCardID)
                {
                    if (cardID == endDanCardID)
                    {
                        ids.Add(tEvent.Data.Id);
                    }
                }
            }
        }

        return ids;
    }
    
    public void CloseInfoPanelFor(CardBase card)
    {
        LeftInfoPanel.CloseFor(card);
    }

    public void SpawnUpgradeCard(int id, ESpawnType type = ESpawnType.None, Vector3 origin = default)
    {
        // Looks up the asset by ID and defers to the overload below.
        SpawnUpgradeCard(GetCardDataByID(id), type, origin);
    }

    public void SpawnUpgradeCard(UpgradeCardSO data, ESpawnType type = ESpawnType.None, Vector3 origin = default)
    {
        // A true result from the save manager triggers the new-card popup.
        if (SaveManager.AddCard(data.Id, data.SectorType, EncDetail.Translate(data.NameLocKey), CardData.Cards.Length))
        {
            NewCardPopUp.PopUp(data.Id);
        }

        SectorCard sector = GetSectorByType(data.SectorType);
        Vector3 target = origin;
        // Replace spawns use the given origin as their slot. Other types take an empty slot in the
        // sector, or the position under the sector when it is full.
        if (type != ESpawnType.Replace)
        {
            target = sector.IsSectorFull() ? sector.GetPositionUnderSector() : sector.GetEmptyPositionInSector();
        }
        UpgradeCard card = Instantiate(UpgradeCardPrefab, target, Quaternion.identity, BoardController.transform);
        _cards.Add(card);
        

        card.Init(this, data);
        // The card is created at the target, then moved to the origin. AddToGrid returns the real
        // end position the tweens move toward.
        card.transform.position = origin;
        Vector3 endPosition = BoardController.AddToGrid(card, target);
        // Cards cannot be selected or dragged until their spawn tween completes.
        card.IsSelectable = false;
        card.IsDraggable = false;

        switch (type)
        {
            case ESpawnType.Replace:
                card.transform.localScale = Vector3.zero;
                card.transform
                    .DOScale(Vector3.one, 0.3f)
                    .SetDelay(0.28f)
                    .OnComplete(() =>
                    {
                        card.IsSelectable = true;
                        card.IsDraggable = true;
                    });
                break;
            case ESpawnType.Upgrade:
                card.transform.localScale = Vector3.zero;
                card.transform.position += Vector3.forward;
                card.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutQuint);
                // Travel time grows with distance at 1800 units per second, with a floor of 0.25
                // s. For example, 900 units take 0.5 s, and 300 units would take 0.17 s, so they
                // take 0.25 s.
                float duration = (endPosition - origin).magnitude / 1800f;
                if (duration < 0.25f)
                {
                    duration = 0.25f;
                }
                card.transform.DOMove(endPosition, duration).SetEase(Ease.OutBack).SetDelay(0.3f)
                    .OnComplete(() =>
                    {
                        card.IsSelectable = true;
                        card.IsDraggable = true;
                    });
                // The card tilts to 10 degrees over the first third of the move and tilts back
                // during the last third, from 0.66 of the duration.
                card.transform
                    .DOLocalRotate(new Vector3(0, 0, 10), duration * 0.33f, RotateMode.Fast)
                    .SetDelay(0.3f).SetEase(Ease.InOutSine);
                card.transform
                    .DOLocalRotate(Vector3.zero, duration * 0.33f, RotateMode.Fast)
                    .SetDelay(0.3f + duration * 0.66f).SetEase(Ease.OutBack);
                break;
            // Covers None and any other spawn type: the card is placed at once and gets a short
            // scale punch.
            default:
                card.transform.position = endPosition;
                DOTween.Punch(()=>Vector3.one,x=>card.transform.localScale = x,Vector3.one * 1.12f,0.4f, 10)
                    .OnComplete(() =>
                                {
                                    card.IsSelectable = true;
                                    card.IsDraggable = true;
                                });
                break;
        }
        
        // Only replacements and upgrades count as built cards for the save and global stat.
        if (type == ESpawnType.Replace || type == ESpawnType.Upgrade)
        {
            SaveManager.CardsBuilt++;
            BeeServices.SetGlobalStat(StatNames.CardAggregated_Stat, 1);
        }
        
        SoundManager.Play(EAudioClip.G_Card_pop_in);
        
        CardBoughtEvent.Invoke();
        
        // The all-sectors achievement is checked after every spawn and is unlocked whenever each
        // sector reports cards.
        bool allSectorsHaveCards = true;
        foreach (SectorCard sectorCard in Sectors)
        {
            if(!sectorCard.HasCards())
                allSectorsHaveCards = false;
        }
        if(allSectorsHaveCards)
            BeeServices.UnlockAchievement( AchievementNames.AllSectors );
    }

    public void ReplaceUpgradeCard(UpgradeCard card, int replacementID)
    {
        BoardController.StopDrag(card);
        // Position and sector are read before the old card leaves the board. In the same sector,
        // the new card flies from here as an upgrade; in another sector, it appears in place at
        // this position.
        Vector3 replacementPos = card.transform.position;
        bool sameSector = (card.Data.SectorType == GetCardDataByID(replacementID).SectorType);

        // The old card leaves _cards and the board at once. It is destroyed after its 0.4 s spin
        // tween, while the replacement is already spawned.
        _cards.Remove(card);
        card.RemoveFromBoard();

        card.transform.DOScale(0, 0.3f).SetEase(Ease.InBack);
        card.transform.DOLocalRotate(Vector3.forward * 460f, 0.4f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).OnComplete(() =>
            {
                Destroy(card.gameObject);
            });
        // The division applies to the whole vector, so the card drifts by a quarter card width
        // right and half a card height down.
        card.transform.DOLocalMove(card.transform.localPosition + new Vector3(Utility.CardWidth / 2, -Utility.CardHeight) / 2, 0.4f).SetEase(Ease.InQuad);
        
        SpawnUpgradeCard(replacementID, sameSector ? ESpawnType.Upgrade : ESpawnType.Replace , replacementPos);
    }

    public void RemoveUpgradeCard(UpgradeCard card)
    {
        BoardController.StopDrag(card);
        // The card leaves the board and _cards before CardSnapshotUtil burns its game object.
        card.RemoveFromBoard();
        _cards.Remove(card);

        CardSnapshotUtil.BurnCard(card.gameObject); 
    }

    public void RemoveAllCardsWithID(int id) 
    {
        // Runs backward because RemoveUpgradeCard shrinks _cards, which leaves the indexes not yet
        // visited valid.
        for (int i = _cards.Count - 1; i >= 0; i--)
        {
            if ((_cards[i] != null) && (_cards[i].Data != null) && (_cards[i].Data.Id == id)) {
                RemoveUpgradeCard( _cards[i] );
            }
        }
    }

    private UpgradeCard GetCardByID(int id)
    {
        // Returns the first live card with that ID, or null.
        foreach (UpgradeCard card in _cards)
        {
            if((card!=null) && (card.Data != null) && card.Data.Id == id)
                return card;
        }

        return null;
    }

    /// <summary>
    /// Returns the first sector of that type, or null when none matches.
    /// </summary>
    public SectorCard GetSectorByType(ESectorType type)
    {
        foreach (SectorCard sector in Sectors)
        {
            if ((sector != null) && (sector.Data != null) && sector.Data.Type == type)
            {
                return sector;
            }
        }

        return null;
    }

    public bool IsCardOnBoard(int id)
    {
        foreach (UpgradeCard card in _cards)
        {
            if((card!=null) && (card.Data != null) && card.Data.Id == id)
                return true;
        }

        return false;
    }

    public bool IsEventOnBoard(int id)
    {
        foreach (EventCard card in _events)
        {
            if(card.Data.Id == id)
                return true;
        }

        return false;
    }

    public bool IsSectorFull(ESectorType sectorType)
    {
        // The first sector of that type decides; the result is false when none matches.
        foreach (SectorCard sector in Sectors)
        {
            if (sector.Data.Type == sectorType)
            {
                return sector.ActiveArea.IsFull();
            }
        }

        return false;
    }

    /// <summary>
    /// True when the spot lies in the active area of any sector other than correctSector.
    /// </summary>
    public bool IsSpotInWrongSector(ESectorType correctSector, Vector2Int spot)
    {
        foreach (SectorCard sector in Sectors)
        {
            if (sector.Data.Type == correctSector)
                continue;
            
            if( sector.ActiveArea.IsPlaceInArea(spot) )
                return true;
        }

        return false;
    }

    public UpgradeCardSO GetCardDataByID(int id)
    {
        return CardData.GetCardData(id);
    }

    public EventCardSO GetEventDataByID(int id)
    {
        return CardData.GetEventData(id);
    }

    public void Save()
    {
        // Time is stored as total seconds. With 12 rounds, 3.5 s into the current one and 10 s
        // rounds, Secs is 123.5.
        SaveFile save = new SaveFile();
        save.Resources = Resources.GetCurrentResources();
        save.Emissions = EmissionCard.CurrentEmissions;
        save.HighestEmission = EmissionCard.CurrentEmissionsHighLevel;
        // Sectors are saved in list order, and Load matches them back by index.
        save.Sectors = new List<SectorSaveData>(4);
        save.Secs = _currentTime + _elapsedTicks * InitData.OneTimerTick;

        foreach (SectorCard sector in Sectors)
        {
            save.Sectors.Add(sector.GetSaveData());
        }

        // Only cards whose cost has been raised at least once are written, with their count of
        // raises.
        save.UpgradeCardPriceIncreases = new List<UpgradeCardPriceIncrease>();
        foreach (var card in CardData.Cards)
        {
            if (card.UpgradeCostMultiples > 0)
            {
                save.UpgradeCardPriceIncreases.Add(new UpgradeCardPriceIncrease(card.Id, card.UpgradeCostMultiples));
            }
        }

        save.Events = new List<EventSaveData>();
        foreach (EventCard card in _events)
        {
            save.Events.Add(new EventSaveData(card.Data.Id, card.CurrentTime, card.EventSpawnInfo));
        }

        save.LastTippingPoint = EmissionCard.GetLastTippingPoint();
        save.Industry20Destroyed = Industry20Destroyed;
        save.NumFrackingOnBoard = NumFrackingOnBoard;
        save.RoundsWith3Fracking = RoundsWith3Fracking;
        
        // Upgrade card positions come from the board grid, not from _cards.
        save.Cards = BoardController.GetCardsSaveData();
        save.HardcoreModeOn = GameSettings.HardcoreModeOn;
        SaveManager.Save(save);
    }

    public void Load()
    {
        SaveFile save = SaveManager.Load();

        // A missing or unreadable save is deleted and the game returns to the main menu.
        if (save == null)
        {
            SaveManager.DeleteSaveFile();
            SceneManager.LoadScene("MainMenu");
            return;
        }

        Resources.Load(save.Resources);
        EmissionCard.Load(save.Emissions, save.LastTippingPoint, save.HighestEmission);

        // The save must hold exactly four sectors.
        if (save.Sectors.Count != 4)
        {
            Debug.LogError("savefile corrupted");
            return;
        }

        for (int i = 0; i < Sectors.Count; i++)
        {
            Sectors[i].Load(save.Sectors[i]);
        }

        // Each card is placed at its saved grid cell, given its data, registered on the grid and
        // only then given its saved state.
        foreach (CardSaveData cardSave in save.Cards) 
        {
            Vector3 pos = BoardController.GetPos(cardSave.GridX, cardSave.GridY);
            UpgradeCard card = Instantiate(UpgradeCardPrefab, pos, Quaternion.identity, transform);
            _cards.Add(card);
            
            card.InitBasic(this, GetCardDataByID(cardSave.CardId));
            BoardController.LoadToGrid(card, cardSave.GridX, cardSave.GridY);
            card.Load(cardSave);
        }

        // Events are spawned first and their timers restored in a second pass, card by card in
        // spawn order, so copies of a repeatable event each get their own timer.
        int restored = _events.Count;
        foreach (EventSaveData eventSave in save.Events)
        {
            SpawnEventCard(eventSave.CardId, eventSave.SpawnInfo);
        }
        // SpawnEventCard skips a non-repeatable ID that is already on the board; a save holds such
        // an ID once, so every saved event has its own card here.
        foreach (EventSaveData eventSave in save.Events)
        {
            EventCard card = _events[restored++];
            card.CurrentTime = eventSave.Timer;
            card.EventSpawnInfo = eventSave.SpawnInfo;
        }

        // Price raises are replayed one at a time; a count of 3 applies CostMultiplicator three
        // times to an asset Awake has just initialised.
        foreach (UpgradeCardPriceIncrease savedIncrease in save.UpgradeCardPriceIncreases)
        {
            UpgradeCardSO card = GetCardDataByID(savedIncrease.CardId);
            for (int i = 0; i < savedIncrease.MultipleCount; i++)
            {
                card.IncreaseUpgradeCost(InitData.CostMultiplicator);
            }
        }

        // Sector timers are set last, after cards and events exist.
        for (int i = 0; i < Sectors.Count; i++)
        {
            Sectors[i].CurrentTime = save.Sectors[i].Timer;
        }
        
        // Splits the saved seconds back into rounds: 123.5 with 10 s rounds gives 12 rounds and
        // 3.5 s.
        _elapsedTicks = (int)(save.Secs / InitData.OneTimerTick);
        _currentTime = save.Secs % InitData.OneTimerTick;

        Industry20Destroyed = save.Industry20Destroyed;
        NumFrackingOnBoard = save.NumFrackingOnBoard;
        RoundsWith3Fracking = save.RoundsWith3Fracking;

        // Set last, but still before Awake's hardcore check, which runs after Load.
        GameSettings.HardcoreModeOn = save.HardcoreModeOn;
    }

    private EventCard GetEvent(int id)
    {
        // Returns the first event card with that ID, or null.
        foreach (EventCard card in _events)
        {
            if(card.Data.Id == id)
                return card;
        }

        return null;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Only losing focus saves, and never once the game has ended. Any drag is stopped first,
        // then the state is written.
        if (!hasFocus)
        {
            if (_isInGameOver)
            {
                return;
            }
            
            BoardController.StopDrag(null);
            
            Save();
        }
    }
}
