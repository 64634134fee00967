/*
 * Holds the game's current time scale: 0 when stopped, 1 at normal speed, or the fast-forward
 * factor. Every assignment is reported through OnTimeScaleChange, and this class never writes
 * Time.timeScale itself. Each public action plays a matching UI sound and selects the toggle for
 * the new state. The previous distinct scale is kept in _lastTimeScale. Pause-menu and tutorial
 * stops save the scale in their own fields, so each resume can restore it.
 */
using System;
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.Events;

public class TimeManager : MonoBehaviour
{
    [HideInInspector] public UnityEvent<float> OnTimeScaleChange;

    public GameObject TimeButtonsPanel; 
    [SerializeField] private Toggle StartTimeToggle;
    [SerializeField] private Toggle StopTimeToggle;
    [SerializeField] private Toggle SpeedUpTimeToggle;
    
    [SerializeField] private ButtonWithDownState Hamburger;
    
    private float _currentTimeScale;
    private float SpedUpTimeFactor = 3f;

    public float CurrentTimeScale
    {
        get => _currentTimeScale;
        private set
        {
            // A value within 0.1 of the current one is not treated as a change. Repeated StopTimer
            // calls therefore leave _lastTimeScale at the last running speed instead of
            // overwriting it with 0. The event still fires on every assignment.
            if (Math.Abs(_currentTimeScale - value) > 0.1f)
            {
                _lastTimeScale = _currentTimeScale;
                _currentTimeScale = value;
            }
            
            OnTimeScaleChange.Invoke(_currentTimeScale);
        } 
    } 
    
    private float _lastTimeScale = 0;
    private float _timescaleBeforePause = 0;
    private float _timescaleBeforeTutorial = 0;

    public void Init(InitSO data)
    {
        // The factor from data replaces the default of 3 before the first StartTimer, which sets
        // the scale to 1.
        SpedUpTimeFactor = data.FastForwardSpeedup;
        StartTimer(); // starting timer after init, after the session starts
    }

    public void SwitchTimer()
    {
        // Any scale of 1 or more stops. When stopped, the previous scale decides what happens
        // next. For example, going from 3 to 0 leaves _lastTimeScale at 3, so the next switch
        // fast-forwards, while a previous 0 or 1 resumes normal speed.
        if (_currentTimeScale >= 1)
        {
            StopTimer();
        }
        else
        {
            if (_lastTimeScale == 0)
                StartTimer();
            else if (_lastTimeScale == 1)
                StartTimer();
            else
                SpeedUpTimer();
        }
    }

    public void StartTimer()
    {
        // Plays one sound when starting from a stop and another when dropping from fast-forward.
        // No sound plays when already at 1.
        if (_currentTimeScale < 1)
        {
            SoundManager.Play(EAudioClip.I_Select_time_Play_from_stop);
        }
        else if (Math.Abs(_currentTimeScale - 1f) > 0.001)
        {
            SoundManager.Play(EAudioClip.I_Select_time_Play_from_FF);
        }
     
        
        CurrentTimeScale = 1;
        StartTimeToggle.Select();
    }

    public void StopTimer()
    {
        if (CurrentTimeScale != 0)
        {
            SoundManager.Play(EAudioClip.I_Select_time_Stop);
        }
        
        CurrentTimeScale = 0;
        StopTimeToggle.Select();
    }
    
   public void StopTimerPauseMenu()
    {
         if (CurrentTimeScale != 0)
        {
            SoundManager.Play(EAudioClip.I_Select_time_Stop);
        }
        
        // Saved before the stop so that ResumeAfterPauseMenu can return to it. The tutorial uses
        // the same pattern with its own field.
        _timescaleBeforePause = CurrentTimeScale;
        
        CurrentTimeScale = 0;
        StopTimeToggle.Select();
    }
    
    public void ResumeAfterPauseMenu()
    {
        if (_timescaleBeforePause == 0)
            StopTimer();
        else if (_timescaleBeforePause == 1)
            StartTimer();
        else
            SpeedUpTimer();
    }
    
    public void StopTimerTutorial()
    {
         if (CurrentTimeScale != 0)
        {
            SoundManager.Play(EAudioClip.I_Select_time_Stop);
        }
        
        _timescaleBeforeTutorial = CurrentTimeScale;
        
        CurrentTimeScale = 0;
        StopTimeToggle.Select();
    }
    
    public void ResumeAfterTutorial()
    {
        if (_timescaleBeforeTutorial == 0)
            StopTimer();
        else if (_timescaleBeforeTutorial == 1)
            StartTimer();
        else
            SpeedUpTimer();
    }

    public void SpeedUpTimer()
    {
        CurrentTimeScale = SpedUpTimeFactor;
        SoundManager.Play(EAudioClip.I_Select_time_FF);
        
        SpeedUpTimeToggle.Select();
    }

    public void ResumeToLastTimeScale()
    {
        if (_lastTimeScale == 0)
            StopTimer();
        else if (_lastTimeScale == 1)
            StartTimer();
        else
            SpeedUpTimer();
    }

    public void HideTimePanel()
    {
        TimeButtonsPanel.SetActive(false);
        Hamburger.gameObject.SetActive(false);
    }

    public void ShowTimePanel()
    {
        TimeButtonsPanel.SetActive(true);
        Hamburger.gameObject.SetActive(true);
    }

    

    public void HideUpperButtons()
    {
    }
    
    public void ShowUpperButtons()
    { 
    }
}
