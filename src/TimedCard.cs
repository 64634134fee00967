using UI;
using UnityEngine;

/// <summary>
/// A card with a repeating timer: while it runs, CurrentTime climbs by delta times the speed, and
/// each time it reaches CurrentMaxTime the cycle ends with EndTimerTick.
/// </summary>
public abstract class TimedCard : CardBase
{
    [SerializeField] protected LoadingBar loadingBar;

    private float _currentTime;

    public float CurrentMaxTime { get; set; }

    public float CurrentTimerSpeed { get; private set; }

    public bool TimerOn { get; protected set; } = true;

    /// <summary>
    /// The bar follows every change, so a restored timer shows at once.
    /// </summary>
    public float CurrentTime
    {
        get => _currentTime;
        set
        {
            _currentTime = value;
            loadingBar.MaxValue = CurrentMaxTime;
            loadingBar.CurrentValue = value;
        }
    }

    /// <summary>
    /// In seconds of game time, so a speed of 2 halves it.
    /// </summary>
    public float TimeRemaining => (CurrentMaxTime - CurrentTime) / CurrentTimerSpeed;

    public void SetTimerSpeed(float speed)
    {
        CurrentTimerSpeed = speed;
    }

    public virtual void UpdateTime(float delta)
    {
        if (!TimerOn)
        {
            return;
        }

        CurrentTime += delta * CurrentTimerSpeed;
        if (CurrentTime >= CurrentMaxTime)
        {
            EndTimerTick();
        }
    }

    /// <summary>
    /// Starts a fresh cycle of the given length at speed 1.
    /// </summary>
    protected void RestartTimer(float maxTime)
    {
        CurrentMaxTime = maxTime;
        SetTimerSpeed(1);
        CurrentTime = 0;
    }

    protected virtual void EndTimerTick()
    {
        CurrentTime = 0;
    }

    /// <summary>
    /// Events are paid with one fixed price; sector and upgrade cards check the price of the card
    /// picked in StartUpgrading instead.
    /// </summary>
    public virtual bool EnoughResources(Resources resources)
    {
        return false;
    }

    public abstract void StartUpgrading(Resources resources, int id);
}
