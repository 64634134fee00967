/*
 * Shows the elapsed tick count and a radial fill for progress through the current tick, and builds
 * a tooltip of per-season rates and emissions. Init must be called first, because it stores the
 * game manager and creates the material that every progress update writes to.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class RoundCounter : CardBase
{
    public TextMeshPro TimeSinceStart;

    public SpriteRenderer FillSprite;
    [HideInInspector]
    public UnityEvent OnRoundChanged;
    
    private Material _fillMat;
    private static readonly int Angle = Shader.PropertyToID("_Angle");
    private static readonly int Arc1 = Shader.PropertyToID("_Arc1");
    private static readonly int Arc2 = Shader.PropertyToID("_Arc2");

    private float _currentMax;
    private GameManager _gameManager;

    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        
        Init("");

        // A new material built from the sprite's shader gives this counter its own copy, so
        // setting the arc floats affects only this sprite.
        _fillMat = new Material(FillSprite.material.shader);
        FillSprite.material = _fillMat;
        
        _fillMat.SetFloat(Angle, 270);
        _fillMat.SetFloat(Arc1, 0);
        _fillMat.SetFloat(Arc2, 360);

        _currentMax = gameManager.InitData.OneTimerTick;
        
        SetProgress(0);
    }

    public void UpdateTime(int elapsedTicks, float time)
    {
        // Pads the count to three digits, so 7 ticks show as "007".
        TimeSinceStart.text = elapsedTicks.ToString("D3");
        // The time value is passed as the elapsed time, which leaves the tween duration at zero so
        // the arc is set at once.
        SetProgress(time);
    }

    private void SetProgress(float elapsedTime, float time = 0)
    {
        // Progress is the elapsed time over the tick length, clamped to 0..1. Arc2 then becomes
        // 360 × (1 − percent), so a quarter of the way gives 270.
        float percent = Mathf.Clamp01(elapsedTime / _currentMax);
        SetProgressPercent(percent, time);
    }

    private void SetProgressPercent(float percent, float time = 0)
    {
        if (time == 0)
        {
            _fillMat.SetFloat(Arc2, 360 * (1 - percent));
        }
        else
        {
            // With a nonzero duration, Arc2 is tweened from its current value to the target over
            // that many seconds.
            DOTween.To(() => _fillMat.GetFloat(Arc2), a => _fillMat.SetFloat(Arc2, a),
                360 * (1 - percent), time);
        }
    }

    public override string ToString()
    {
        string desc = "";
        
        desc += (string)(LocalizedString)"resources_normalized" + "\n\n";
        float production = _gameManager.GetResourcePerSeason(EResource.Production);
        float people = _gameManager.GetResourcePerSeason(EResource.People);
        float science = _gameManager.GetResourcePerSeason(EResource.Science);
        
        desc += "<align=\"left\"><margin=1em>";
        desc += production.ToString("F1") + " " + (string)(LocalizedString)"production_normalized" + "\n\n";
        desc += people.ToString("F1") + " " + (string)(LocalizedString)"people_normalized" + "\n\n";
        desc += science.ToString("F1") + " " + (string)(LocalizedString)"science_normalized" + "\n\n";
        
        desc += (string)(LocalizedString)"emissions_per_season" + _gameManager.GetEmissionsPerSeason() + "<sprite=3>";
        desc += "</margin></align>";
        
        return desc;
    }

    public override string GetName()
    {
        // The round number is appended straight after the translated label, with no separator.
        return (string)(LocalizedString)"round" + _gameManager.CurrentRound;
    }
}
