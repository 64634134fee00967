/*
 * Slides in a side panel that describes the selected card and, depending on the card's type, turns
 * on the matching sub-docks: timer, payment, upgrade choices, upgrade progress and event effects.
 * Init stores the game manager, wires each dock, records the on-screen and off-screen positions
 * and three text layouts, and registers the panel for input. Open first resets every dock and
 * layout to a neutral state, and then the type switch turns the relevant ones back on. Close shuts
 * them all, tweens the panel away and deselects the board card. TimerDock polls the timer
 * properties every frame while it is open.
 */
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.Events;

public class LeftInfoPanel : MonoBehaviour, IInputHandler
{
    [SerializeField] private TMPro.TextMeshPro NameText;
    [SerializeField] private TMPro.TextMeshPro FlavorText;
    [SerializeField] private TimerDock TimerDock;
    [SerializeField] private PayResourcesDock PayResourcesDock;
    [SerializeField] public CardUpgradeDock CardUpgradeDock;
    [SerializeField] private UpgradingDock UpgradingDock;
    [SerializeField] private EventEffectsDock EventEffectsDock;
    [SerializeField] private BoxCollider2D BoxCollider;
    [SerializeField] private ButtonWithDownState InfoButton;
    [SerializeField] private Camera HudCamera;
    [SerializeField] private SpriteRenderer PanelBackground;
    [SerializeField] private GameObject SectorTitle;

    /// <summary>
    /// Set to the collider's width in Init.
    /// </summary>
    public float RightmostX { get; private set; }
    /// <summary>
    /// Read once, when Init registers the handler, so changing it afterwards has no effect on the
    /// registration.
    /// </summary>
    public int Priority = 2;

    [Header("Left panel tints")]
    [SerializeField] private Color DefaultTint;
    [SerializeField] private Color IndustryTint;
    [SerializeField] private Color EcosystemsTint;
    [SerializeField] private Color PeopleTint;
    [SerializeField] private Color ScienceTint;
    [SerializeField] private Color EventTint;

    public bool IsOpen => _open;

    private GameManager _gameManager;
    private BoardController _boardController;

    /// <summary>
    /// The card shown by the latest Open. Close does not clear it, so CloseFor and the timer
    /// properties still see it after the panel hides.
    /// </summary>
    private CardBase _card;
    private Vector3 _hiddenPosition;
    private Vector3 _finalPosition;

    private bool _open;
    
    public UnityEvent OnOpenEvent;
    public UnityEvent OnHideEvent;
    
    /// <summary>
    /// Null when no card is shown or when the card is not a TimedCard. PayResourcesDock uses it to
    /// label its button and to start the upgrade.
    /// </summary>
    public TimedCard TimedCard
    {
        get
        {
            if (_card == null)
                return null;
            return _card as TimedCard;
        }
    }
    
    /// <summary>
    /// Scaled by timer speed, so a max time of 10 at speed 2 gives 20. A RoundCounter reports one
    /// round tick instead, and any other card reports 0.
    /// </summary>
    public float CardMaxTimer
    {
        get
        {
            if (TimedCard != null)
                return TimedCard.CurrentMaxTime * TimedCard.CurrentTimerSpeed;
            // This is an exact type comparison, so only RoundCounter itself, not a subclass, uses
            // the round timer.
            if (_card.GetType() == typeof(RoundCounter))
                return _gameManager.InitData.OneTimerTick;

            return 0;
        }
    }

    /// <summary>
    /// Uses the same speed factor as CardMaxTimer so the bar's ratio holds: with current 4 at speed
    /// 2 the result is 8, which against a max of 20 fills 40%.
    /// </summary>
    public float CardCurrentTimer
    {
        get
        {
            if (TimedCard != null)
                return TimedCard.CurrentTimerSpeed * TimedCard.CurrentTime;
            if (_card.GetType() == typeof(RoundCounter))
                return _gameManager.CurrentRoundTimer;

            return 0;
        }
    }

    /// <summary>
    /// Not speed-scaled, unlike the two properties above. For a round tick of 30 with 12 elapsed,
    /// it returns 18.
    /// </summary>
    public float CardTimeRemaining
    {
        get
        {
            if (TimedCard != null)
                return TimedCard.TimeRemaining;
            if (_card.GetType() == typeof(RoundCounter))
                return _gameManager.InitData.OneTimerTick - _gameManager.CurrentRoundTimer;

            return 0;
        }
    }

    /// <summary>
    /// Must run before Open or Close, because both use the stored manager and board controller and
    /// the positions cached here.
    /// </summary>
    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        _boardController = gameManager.BoardController;

        TimerDock.Init(this);
        PayResourcesDock.Init(gameManager);
        CardUpgradeDock.Init(_gameManager, PayResourcesDock);
        UpgradingDock.Init(gameManager);
        EventEffectsDock.Init(gameManager);

        // The transform's position in the scene at Init time becomes the shown position.
        _finalPosition = transform.position;
        _hiddenPosition = _finalPosition;
        // Puts the hidden x 580 units left of the HUD camera's left screen edge at depth 1. An
        // edge at -960 gives -1540. Only x differs from the shown position.
        _hiddenPosition.x = HudCamera.ScreenToWorldPoint(new Vector3(0, 0, 1)).x - 580f;
        transform.position = _hiddenPosition;

        // Vector3 is a struct, so each layout variable gets its own copy of the current local
        // position. Only y is changed below.
        _namePosNormal = _namePosEvent = _namePosSector = NameText.transform.localPosition;
        _timerPosNormal = _timerPosEvent = _timerPosSector = TimerDock.transform.localPosition;
        _flavorPosNormal = _flavorPosUpgrade = FlavorText.transform.localPosition;
        
        // Layout y values in local units; for example, -0.7 * 100 puts the event-layout name at
        // -70.
        _namePosEvent.y = -0.7f * 100;
        _timerPosEvent.y = -0.16f * 100;
        _namePosSector.y = -1.18f * 100;
        _timerPosSector.y = -0.53f * 100;
        _flavorPosUpgrade.y = -4.16f * 100;
        
        RightmostX = BoxCollider.size.x;
        
        InputManager.Instance.RegisterInputHandler(this, Priority);

    }

    /// <summary>
    /// Answers only while the panel is open: a press or drag inside the collider's bounds in HUD
    /// space returns true. Releases and input while closed return false.
    /// </summary>
    public bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        if (!_open)
            return false;

        if (begun || moved)
        {
            return BoxCollider.bounds.Contains(inputHUD);
        }

        return false;
    }

    public void EndInput()
    {
    }

    private bool _gameOver;
    /// <summary>
    /// Closes the panel, and from then on Open returns immediately.
    /// </summary>
    public void SetGameOver()
    {
        _gameOver = true;
        Close(0.1f);
    }

    public void Open(CardBase card)
    {
        if (_gameOver)
            return;

        gameObject.SetActive(true);
        _open = true;

        // Stops a running hide tween before it ends, so its OnComplete cannot deactivate the panel
        // that is reopening.
        transform.DOKill();
        transform.DOMove(_finalPosition, .1f);

        // Listeners run before _card and the texts are updated.
        OnOpenEvent.Invoke();

        // Set before the docks open, because TimerDock and PayResourcesDock read this card back
        // through TimedCard and the timer properties.
        _card = card;
        NameText.text = _card.GetName();
        FlavorText.text = _card.ToString();
        NameText.color = Color.white;
        PanelBackground.color = DefaultTint;

        // Hidden for every type except UpgradeCard; the upgrade case below turns it on and rebinds
        // it.
        if (!(card is UpgradeCard))
            InfoButton.gameObject.SetActive(false);

        SectorTitle.SetActive(false);

        // Every dock and layout goes back to neutral so that nothing from the previous card stays
        // visible. The switch then reopens only what this card needs.
        TimerDock.Close();
        PayResourcesDock.Close();
        CardUpgradeDock.Close();
        UpgradingDock.Close();
        EventEffectsDock.Close();

        NameText.transform.localPosition = _namePosNormal;
        TimerDock.transform.localPosition = _timerPosNormal;
        FlavorText.transform.localPosition = _flavorPosNormal;

        SoundManager.Play(EAudioClip.I_Select_field_or_card);

        // A card that matches no case keeps the neutral layout, white name and default tint set
        // above.
        switch (card)
        {
            case EventCard eventCard:
                
                NameText.transform.localPosition = _namePosEvent;
                TimerDock.transform.localPosition = _timerPosEvent;
                PanelBackground.color = EventTint;

                // Event effects are shown before the game-over check; the cost and the timer come
                // after it.
                EventEffectsDock.Open(eventCard.Data, eventCard.EventSpawnInfo);

                if (!_gameOver)
                {
                    PayResourcesDock.Open(eventCard.GetSolutionCost());
                    TimerDock.Open(_gameManager.ColorSchemes.GetEventLoadingColor());
                }

                break;

            case SectorCard sectorCard:
                
                SectorTitle.SetActive(true);
                NameText.transform.localPosition = _namePosSector;
                TimerDock.transform.localPosition = _timerPosSector;

                SetPanelColors(sectorCard.Data.Type);

                if (!_gameOver)
                {
                    // When this returns null, no upgrade choices are shown.
                    var upgradeGainCardSOs = sectorCard.GetPossibleUpgrades();
                    if (upgradeGainCardSOs != null)
                    {
                        CardUpgradeDock.Open(upgradeGainCardSOs.ToArray(), false);
                        CardUpgradeDock.ShowHeader(false);
                    }
                    
                    TimerDock.Open(_gameManager.ColorSchemes.GetLoadingColor(sectorCard.Data.Type));

                    // The loading bar stays visible for an inactive sector, but its countdown text
                    // is hidden.
                    if (!sectorCard.SectorActive)
                        TimerDock.HideText();
                }

                break;
            case UpgradeCard upgradeCard:
                
                SetPanelColors(upgradeCard.Data.SectorType);

                if (!_gameOver)
                {
                    InfoButton.gameObject.SetActive(true);
                    InfoButton.OnSelect.RemoveAllListeners();
                    InfoButton.OnSelect.AddListener(InfoClicked);
                    
                    // An upgrade is running. The panel takes the colours of the target's sector
                    // and shows its progress. Without a target it falls back to the card's own
                    // sector colour.
                    if (upgradeCard.TimerOn)
                    {
                        var upgradingTo = upgradeCard.GetUpgradingTo();
                        if (upgradingTo != null)
                        {
                            SetPanelColors(upgradingTo.SectorType);

                            TimerDock.Open(_gameManager.ColorSchemes.GetLoadingColor(upgradingTo.SectorType));
                            UpgradingDock.Open(upgradingTo, upgradeCard.Data.ReplacedByUpgrade);
                        }
                        else
                            TimerDock.Open(_gameManager.ColorSchemes.GetLoadingColor(upgradeCard.Data.SectorType));
                    }
                    else
                    {
                        // Moves the flavor text down to -416 to make room for the list of upgrade
                        // choices.
                        FlavorText.transform.localPosition = _flavorPosUpgrade;
                        CardUpgradeDock.Open(upgradeCard.GetPossibleUpgrades(), upgradeCard.Data.ReplacedByUpgrade);
                        CardUpgradeDock.ShowHeader(true);
                    }
                }
            
                break;
            
            case EmissionsCard emissionsCard:
                
                if(!_gameOver)
                {
                    // Clearing the event's listeners first keeps a single refresh handler across
                    // repeated opens. Close clears it again.
                    emissionsCard.OnEmissionChange.RemoveAllListeners();
                    emissionsCard.OnEmissionChange.AddListener(RefreshFlavorText);
                }
                NameText.color = _gameManager.InitData.EmissionsColor;
                break;
                
            case RoundCounter roundCounter:
                NameText.transform.localPosition = _namePosEvent;
                TimerDock.transform.localPosition = _timerPosEvent;

                if (!_gameOver)
                {
                    // Removing before adding stops this handler from stacking when the same
                    // counter is opened several times.
                    roundCounter.OnRoundChanged.RemoveListener(RefreshTitleText);
                    roundCounter.OnRoundChanged.AddListener(RefreshTitleText);
                    TimerDock.OpenDefault();
                }
                
                break;
        }
    }

    /// <summary>
    /// Sets both the background tint and the name colour for a sector. Any sector type not listed
    /// falls back to the default tint and white.
    /// </summary>
    private void SetPanelColors(ESectorType sectorType)
    {
        switch (sectorType)
        {
            case ESectorType.Industry:
                PanelBackground.color = IndustryTint;
                NameText.color = _gameManager.InitData.Industry;
                break;
            case ESectorType.People:
                PanelBackground.color = PeopleTint;
                NameText.color = _gameManager.InitData.People;
                break;
            case ESectorType.Ecosystems:
                PanelBackground.color = EcosystemsTint;
                NameText.color = _gameManager.InitData.Ecosystems;
                break;
            case ESectorType.Science:
                PanelBackground.color = ScienceTint;
                NameText.color = _gameManager.InitData.Science;
                break;
            default:
                PanelBackground.color = DefaultTint;
                NameText.color = Color.white;
                break;
        }
    }

    private void RefreshTitleText()
    {
        NameText.text = _card.GetName();
    }

    private void RefreshFlavorText()
    {
        FlavorText.text = _card.ToString();
    }

    private void InfoClicked()
    {
        // Only upgrade cards link to an encyclopedia entry, opened at the card data's id.
        if (_card is not UpgradeCard card)
            return;
        
        _gameManager.OpenEncyclopediaAt(card.Data.Id);
    }

    public Resources GetCurrentResources()
    {
        return PayResourcesDock.GetCurrentResources();
    }

    /// <summary>
    /// Takes coins back out of the payment dock. It returns false when the dock held fewer than the
    /// amount.
    /// </summary>
    public bool RemoveResources(EResource type, int amount, Transform origin)
    {
        return PayResourcesDock.RemoveResource(type, amount);
    }

    /// <summary>
    /// Closes only when the given card is the one on display, so a stale card cannot close another
    /// card's panel.
    /// </summary>
    public void CloseFor(CardBase card)
    {
        if (_card == card)
            Close();
    }

    /// <summary>
    /// The default 0.1 s slide matches the one Open uses.
    /// </summary>
    public void Close(float time = 0.1f)
    {
        _open = false;

        // Removes the emission refresh handler so that a closed panel's text no longer follows
        // emission changes.
        _gameManager.EmissionCard.OnEmissionChange.RemoveAllListeners();

        CardUpgradeDock.Close();
        UpgradingDock.Close();
        // Closing the payment dock returns any coins it holds to the board.
        PayResourcesDock.Close();
        TimerDock.Close();
        EventEffectsDock.Close();
        
        OnHideEvent.Invoke();

        // Deactivates the panel only once the slide-out ends. A later Open kills this tween first.
        transform.DOMove(_hiddenPosition, time).OnComplete(() => { gameObject.SetActive(false); });

        // Also clears the board's selection, so closing the panel and deselecting the card always
        // go together.
        _boardController.DeselectCurrentCard();
        
        InfoButton.gameObject.SetActive(false);
    }

    #region Screen Position
 
    //Config stuff
    private Vector3 _namePosNormal;
    private Vector3 _namePosEvent;
    private Vector3 _namePosSector;
    
    private Vector3 _timerPosNormal;
    private Vector3 _timerPosEvent;
    private Vector3 _timerPosSector;
    
    private Vector3 _flavorPosNormal;
    private Vector3 _flavorPosUpgrade;
    #endregion

    public void ResetTouchCount()
    {
        
    }
}
