/*
 * Event card whose art and icons come from its event asset via SetData. UpdateTime and
 * EndTimerTick override the inherited timer hooks, and each tick applies the asset's effects
 * through CallEventEffect. Near the timer's end the card starts a blink coroutine. A finite event
 * is removed once its repetitions run out, unless a game-over effect fired. Paying the solution
 * cost in StartUpgrading applies the solved effect and removes the event.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class EventCard : TimedCard
{
    /// <summary>
    /// Seconds before the timer's end at which blinking starts; with a 60-second maximum it begins
    /// at 45.
    /// </summary>
    private float EndTimerBlinking = 15;
    [Header("Event Components")]
    public EventCardSO Data;
    [SerializeField] SpriteRenderer Crisis;
    [SerializeField] SpriteRenderer Opportunity;
    [SerializeField] SpriteRenderer GameOver;
    [SerializeField] SpriteRenderer TippingPoint;
    [FormerlySerializedAs("repeatIcon")]
    [SerializeField] GameObject RepeatIcon;
    [FormerlySerializedAs("skullIcon")]
    [SerializeField] GameObject SkullIcon;
    [FormerlySerializedAs("highlight")]
    [SerializeField] SpriteRenderer Highlight;
    private GameManager _gameManager;
    /// <summary>
    /// Ticks left for a finite event; a Repetition of 0 makes the event infinite instead.
    /// </summary>
    private int _ticksRemaining;
    private bool _infinite;
    private bool _gameOverEvent;
    public EventSpawnInfo EventSpawnInfo;

    private bool _isBlinking;

    Sequence _warningSequence;
    static readonly int DesaturationFactor = Shader.PropertyToID("_EffectAmount");
    private Material _illustrationMaterial;

    public void Init(GameManager gameManager, EventCardSO data, EventSpawnInfo eventSpawnInfo = null)
    {
        _gameManager = gameManager;

        SetData(data);
        EventSpawnInfo = eventSpawnInfo ?? new EventSpawnInfo();
        Init(Data.GetName());

        CurrentMaxTime = Data.Duration;

        SetTimerSpeed(1);
    }

    /// <summary>
    /// Sets visuals and spawn info only, leaving timer length and speed untouched, unlike Init.
    /// </summary>
    public void InitWithData(EventCardSO data)
    {
        SetData(data);
        EventSpawnInfo = new EventSpawnInfo();
        Init(Data.GetName());
    }

    public void SetData(EventCardSO data)
    {
        Data = data;
        Init(Data.GetName());

        var isOpportunity = data.EventSubsector == EEventSubSector.Opportunity;
        var isGameOver = data.IsGameOver();
        var isConnectedToThreshold = data.IsConnectedToThreshold;

        // The material choice is overridden in order: crisis by default, then opportunity, then
        // game over, then tipping point. The last matching kind wins, and its material is the one
        // blinking desaturates.
        if (!isOpportunity && !isGameOver)
        {
            _illustrationMaterial = Crisis.material;
        }

        if (isOpportunity)
        {
            _illustrationMaterial = Opportunity.material;
        }

        if (isGameOver)
        {
            _illustrationMaterial = GameOver.material;
        }

        // Tipping-point events hide the crisis and game-over art, but opportunity art stays
        // visible.
        Crisis.gameObject.SetActive(!isOpportunity && !isGameOver && !isConnectedToThreshold);
        GameOver.gameObject.SetActive(isGameOver && !isConnectedToThreshold);
        Opportunity.gameObject.SetActive(isOpportunity);
        if (data.IsConnectedToThreshold)
        {
            TippingPoint.gameObject.SetActive(true);
            TippingPoint.sprite = data.Sprite;
            _illustrationMaterial = TippingPoint.material;
        }
        else
        {
            TippingPoint.gameObject.SetActive(false);
        }

        _ticksRemaining = Data.Repetition;
        _infinite = Data.Repetition == 0;
        RepeatIcon.SetActive(_infinite);
        SkullIcon.SetActive(isGameOver);
    }

    public void ShowTimerMax()
    {
        loadingBar.Init();
        loadingBar.CurrentValue = loadingBar.MaxValue;
    }

    public override void UpdateTime(float delta)
    {
        // _isBlinking limits the coroutine and alert sound to one start per cycle; EndTimerTick
        // clears it.
        if (CurrentTime >= CurrentMaxTime - EndTimerBlinking && !_isBlinking)
        {
            _isBlinking = true;
            StartCoroutine(TimerBlink());
            SoundManager.Play(EAudioClip.G_Event_Alert_Loop);
        }

        base.UpdateTime(delta);
    }

    IEnumerator TimerBlink()
    {
        Highlight.DOKill();
        while (_isBlinking)
        {
            // Each half-blink lasts 0.6 s divided by the game's time scale and is never lengthened
            // below scale 1; at scale 3 each half takes 0.2 s.
            float time = 0.6f / Mathf.Max(1, _gameManager.TimeManager.CurrentTimeScale);
            Highlight.DOFade(0.07f, time).SetEase(Ease.InBack);
            DOTween.To(() => _illustrationMaterial.GetFloat(DesaturationFactor), (x) => _illustrationMaterial.SetFloat(DesaturationFactor, x), 0, time).SetEase(Ease.InBack);
            yield return new WaitForSeconds(time);
            // If blinking was stopped during the first half, the return half is cut to a fifth so
            // the card recovers quickly.
            time = (_isBlinking ? 1 : 0.2f) * 0.6f / Mathf.Max(1, _gameManager.TimeManager.CurrentTimeScale);
            Highlight.DOFade(0f, time).SetEase(Ease.InQuad);
            DOTween.To(() => _illustrationMaterial.GetFloat(DesaturationFactor), (x) => _illustrationMaterial.SetFloat(DesaturationFactor, x), 1, time).SetEase(Ease.InQuad);
            yield return new WaitForSeconds(time);
        }
    }

    public void ShowSaturated()
    {
        Highlight.DOFade(0.07f, 0.3f).SetEase(Ease.InBack);
        DOTween.To(() => _illustrationMaterial.GetFloat(DesaturationFactor), (x) => _illustrationMaterial.SetFloat(DesaturationFactor, x), 0, 0.3f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Every tick applies EffectsEveryRound. A finite event counts down, and on its last tick it
    /// also applies EffectAfterDuration, closes its info panel and is removed; Repetition 2 ends on
    /// the second tick.
    /// </summary>
    protected override void EndTimerTick()
    {
        bool effectSuccessful = CallEventEffect(Data.EffectsEveryRound);
        SoundManager.Play(EAudioClip.G_Event_Fail);
        if (!_infinite)
        {
            _ticksRemaining--;
            if (_ticksRemaining == 0)
            {
                if (!CallEventEffect(Data.EffectAfterDuration))
                {
                    effectSuccessful = false;
                }

                _gameManager.CloseInfoPanelFor(this);
                // A game-over effect sets _gameOverEvent, which leaves the card on the board.
                if (!_gameOverEvent)
                {
                    _gameManager.RemoveEvent(this, false);
                }
            }
        }

        // Only a failed resource removal makes a tick unsuccessful, and that triggers the
        // insolvency effect.
        if (!effectSuccessful)
        {
            CallEventEffect(Data.EffectInsolvency);
        }
        _isBlinking = false;
        // Base tick handling runs only while the event remains.
        if (_infinite || _ticksRemaining > 0)
        {
            base.EndTimerTick();
        }
    }

    /// <summary>
    /// Returns the result of RemoveResources for resource removal, and true for every other type.
    /// </summary>
    private bool CallEventEffect(CardSpecialEffect specialEffect, bool solved = false)
    {
        switch (specialEffect.Type)
        {
            case EEffectType.AddResource:
                _gameManager.Resources.AddResources(specialEffect.TargetResource, transform, true);
                break;
            case EEffectType.RemoveResource:
                return _gameManager.Resources.RemoveResources(specialEffect.TargetResource, transform, true);
            case EEffectType.RemoveCard:
                foreach (var cardID in specialEffect.TargetCardID)
                {
                    _gameManager.RemoveAllCardsWithID(cardID);
                }
                break;
            case EEffectType.AddCard:
                foreach (int cardID in specialEffect.TargetCardID)
                {
                    // IDs of 900 and up spawn event cards recorded as coming from this event;
                    // lower IDs spawn upgrade cards at this card's position.
                    if (cardID >= 900)
                    {
                        _gameManager.SpawnEventCard(cardID, new EventSpawnInfo(Data.Id));
                    }
                    else
                    {
                        _gameManager.SpawnUpgradeCard(cardID, ESpawnType.Upgrade, transform.position);
                    }
                }
                break;
            case EEffectType.AddEmissions:
                // Solved events send their emissions from 900 units above the card.
                _gameManager.AddEmissions(specialEffect.Amount, transform.position + (solved ? Vector3.up * 900 : Vector3.zero));
                break;
            case EEffectType.GameOver:
                _gameManager.EndGame(this);
                _gameOverEvent = true;
                break;
            default:
                break;
        }

        return true;
    }

    public Resources GetSolutionCost()
    {
        return Data.EventSolutions;
    }

    public override bool EnoughResources(Resources resources)
    {
        return Data.EventSolutions.ResourcesEqualCost(resources);
    }

    /// <summary>
    /// id is unused; without the exact solution cost the call does nothing.
    /// </summary>
    public override void StartUpgrading(Resources resources, int id)
    {
        if (!EnoughResources(resources))
        {
            return;
        }

        SoundManager.Play(EAudioClip.G_Event_Mitigate_01);

        CallEventEffect(Data.EffectAfterSolved, true);

        _gameManager.RemoveEvent(this, true);
    }

    public override string ToString()
    {
        return "";
    }

    public override string GetName()
    {
        return Data.GetName();
    }
}
