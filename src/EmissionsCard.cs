/*
 * Tracks an emission total drawn as a horizontal bar and fires tipping-point events as it rises.
 * Init groups event assets by scaled threshold, sorts them and places markers. Every change goes
 * through the CurrentEmissions setter, which clamps the value, raises the peak, notifies listeners
 * and redraws. AddEmission is the gameplay path: it also shakes the camera, emits particles and
 * fires each crossed tipping point once. Load restores saved state without firing events, and
 * OnRound decays the hardcore peak.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// One tipping point: its scaled limit, whether it has fired, its marker view if one was placed,
/// and the events it can draw from.
/// </summary>
public class EmissionThreshold
{
    public int EmissionLimit;
    public bool Reached = false;
    public ThresholdView View = null;
    public List<EventCardSO> EventPool;
}

public class EmissionsCard : CardBase
{
    private float MaxEmissions = 3000;
    public int CurrentEmissions
    {
        get => _currentEmissions;
        // Values below zero become 0, and the peak only rises here; OnRound is what lowers it.
        private set
        {
            _currentEmissions = value;

            if (_currentEmissions < 0)
            {
                _currentEmissions = 0;
            }

            if (_currentEmissions > _currentEmissionsHighLevel)
            {
                _currentEmissionsHighLevel = _currentEmissions;
            }

            OnEmissionChange.Invoke();

            UpdateRider();
        }
    }

    public int CurrentEmissionsHighLevel
    {
        // Hardcore mode reports the peak, other modes the live value.
        get => GameSettings.HardcoreModeOn ? _currentEmissionsHighLevel : _currentEmissions;
    }

    /// <summary>
    /// Static, so every instance shares this list and each Init replaces it.
    /// </summary>
    private static List<EmissionThreshold> _tippingPoints;
    public Transform EmissionsMask;
    private const float Width = 4158f;
    int _currentEmissions;
    int _currentEmissionsHighLevel;
    public EmissionParticles Particles;
    public GameObject ThresholdPrefab;
    public CameraBackground CameraBackground;
    public SpriteRenderer HighLevelIndicator;
    private GameManager _gameManager;
    [HideInInspector]
    public UnityEngine.Events.UnityEvent OnEmissionChange = null;

    public void Init(GameManager gameManager, int maxValue, IEnumerable<EventCardSO> emissionEvents)
    {
        IsSelectable = true;

        // Hardcore scales both the bar maximum and every threshold. For example, multiplier 1.5
        // turns a 333 threshold into (int)499.5 = 499.
        float multiplicator = GameSettings.HardcoreModeOn ? gameManager.InitData.HcTippingPointsMultiplicator : 1;

        MaxEmissions = maxValue * multiplicator;
        _gameManager = gameManager;
        Dictionary<int, EmissionThreshold> emissionThresholds = new Dictionary<int, EmissionThreshold>();
        _tippingPoints = new List<EmissionThreshold>();
        foreach (EventCardSO emissionCardSo in emissionEvents)
        {
            // Events with a threshold of zero or less get no tipping point. Events whose scaled
            // thresholds collide share one point and its random pool.
            if (emissionCardSo.EmissionThreshold > 0)
            {
                int threshold = (int)(emissionCardSo.EmissionThreshold * multiplicator);
                if (!emissionThresholds.ContainsKey(threshold))
                {
                    var threshHoldEmisions = new EmissionThreshold
                    {
                        EmissionLimit = threshold,
                        EventPool = new List<EventCardSO> { emissionCardSo }
                    };

                    _tippingPoints.Add(threshHoldEmisions);
                    emissionThresholds[threshold] = threshHoldEmisions;
                }
                else
                {
                    emissionThresholds[threshold].EventPool.Add(emissionCardSo);
                }
            }
        }

        // Assigning through the setter resets the bar and notifies listeners before any markers
        // exist.
        CurrentEmissions = 0;
        // Ascending order lets index i serve as the tipping-point index passed to the game manager
        // and returned by GetLastTippingPoint.
        _tippingPoints.Sort((a, b) => a.EmissionLimit - b.EmissionLimit);
        Display(emissionThresholds.Keys);
        UpdateRider();
    }

    private void UpdateRider()
    {
        // Bar scale is the share of the maximum padded by 1%: 1500 of 3000 gives 0.505. DOKill
        // drops a running tween so rapid changes don't stack.
        float emissionsPercentage = 1.01f * CurrentEmissions / MaxEmissions;
        EmissionsMask.DOKill();
        EmissionsMask.DOScaleX(emissionsPercentage, 0.7f).SetEase(Ease.OutQuint).SetDelay(0.2f);

        float percent = _currentEmissionsHighLevel / MaxEmissions;
        Vector3 pos = HighLevelIndicator.transform.localPosition;
        // The peak marker sits at the same fraction of the bar width, so 1500 of 3000 puts it at x
        // = 2079.
        pos.x = Width * percent;

        // The marker is invisible up to a peak of 100 and fully opaque from 350; a peak of 225
        // gives alpha 0.5.
        float alpha = Mathf.Clamp01((_currentEmissionsHighLevel - 100) / 250f);
        Color color = HighLevelIndicator.color;
        color.a = alpha;
        HighLevelIndicator.color = color;

        HighLevelIndicator.transform.localPosition = pos;
        HighLevelIndicator.gameObject.SetActive(GameSettings.HardcoreModeOn);
    }

    public void AddEmission(Vector3 from, int amount)
    {
        int emissionsBefore = CurrentEmissions;
        CurrentEmissions += amount;
        // Measured after clamping, so only the real change counts: removing 200 from 50 yields
        // -50.
        int emissionsAdded = CurrentEmissions - emissionsBefore;

        // The camera shakes for changes of 150 or more in either direction.
        if (Mathf.Abs(emissionsAdded) > 149)
        {
            _gameManager.CameraMovement.transform.DOShakePosition(0.6f, 10f, 20, 90f, false, false);
        }

        EmitParticles(from, emissionsAdded);

        // Sound intensity reaches 1 at half the maximum.
        SoundManager.SetIntensity(_currentEmissions / (MaxEmissions / 2f));

        // The scan doesn't stop at the first hit, so one large jump fires every crossed point,
        // lowest first. A limit must be strictly exceeded, and Reached keeps a point from firing
        // twice. Because lower limits come first, reached points form a prefix of the list.
        for (var i = 0; i < _tippingPoints.Count; i++)
        {
            var tippingPoint = _tippingPoints[i];
            if (!tippingPoint.Reached && tippingPoint.EmissionLimit < CurrentEmissions)
            {
                var tippingPointEvents = tippingPoint.EventPool;
                _gameManager.ShowTippingPoint(tippingPointEvents[UnityEngine.Random.Range(0, tippingPointEvents.Count)], i);
                tippingPoint.Reached = true;
                if (tippingPoint.View != null)
                {
                    tippingPoint.View.SetReached(tippingPoint.Reached);
                }
            }
        }

        // The achievement needs emissions at zero after round 10 and is unlocked only if not
        // already complete.
        if (_gameManager.CurrentRound > 10 && CurrentEmissions <= 0 && !BeeServices.AchievementComplete(AchievementNames.ZeroEmissions))
        {
            BeeServices.UnlockAchievement(AchievementNames.ZeroEmissions);
        }
    }

    private void EmitParticles(Vector3 origin, int amount)
    {
        if (amount == 0)
        {
            return;
        }
        // Particles travel from origin to the bar's current end; a negative amount is passed to
        // Emit as a flag, with its size made positive.
        float emissionsPercent = _currentEmissions / MaxEmissions;
        var position = new Vector3(Width * emissionsPercent, 0);
        Particles.gameObject.SetActive(true);
        Particles.Emit(origin, transform.position + position, Mathf.Abs(amount), amount < 0);
    }

    private void Display(IEnumerable<int> thresholds)
    {
        foreach (var value in thresholds)
        {
            float ratio = value / MaxEmissions;
            // Thresholds above 99% of the maximum get no marker, so their View stays null, which
            // AddEmission and Load check for.
            if (ratio > 0.99f) continue;

            GameObject go = Instantiate(ThresholdPrefab, transform);
            // Markers are created in dictionary key order, so each one is matched to its tipping
            // point by limit.
            var tippingPoint = _tippingPoints.Find(a => a.EmissionLimit == value);
            if (tippingPoint != null)
            {
                tippingPoint.View = go.GetComponent<ThresholdView>();
                tippingPoint.View.Init(ratio);
                go.transform.localPosition = new Vector3(Width * ratio, -90);
            }
        }
    }

    public override string ToString()
    {
        var s = (string)(LocalizedString)"current_emissions" + " " + CurrentEmissions.ToString() + "\n";
        if (GameSettings.HardcoreModeOn)
        {
            s += (string)(LocalizedString)"current_emissions_high_level" + " " + CurrentEmissionsHighLevel.ToString() + "\n";
        }

        foreach (EmissionThreshold tippingPoint in _tippingPoints)
        {
            // Sorted order makes the first unreached point the next crisis; its limit replaces "#"
            // in the localized text.
            if (!tippingPoint.Reached)
            {
                s += ((LocalizedString)"next_crisis").ToString().Replace("#", tippingPoint.EmissionLimit.ToString());
                break;
            }
        }

        s += "\n\n" + (string)(LocalizedString)"emissions_per_season" + _gameManager.GetEmissionsPerSeason() + "<sprite=" + 3 + ">";

        return s;
    }

    /// <summary>
    /// Returns the index of the first unreached point, or the count when all are reached; this is
    /// the number of reached points that Load marks back.
    /// </summary>
    public int GetLastTippingPoint()
    {
        for (int i = 0; i < _tippingPoints.Count; i++)
        {
            if (!_tippingPoints[i].Reached)
            {
                return i;
            }
        }

        return _tippingPoints.Count;
    }

    /// <summary>
    /// Must run after Init, with lastTippingPoint no larger than the point count. Setting emissions
    /// through the setter may raise the peak, so the saved peak is written afterward. Points are
    /// marked reached without firing their events.
    /// </summary>
    public void Load(int emissions, int lastTippingPoint, int highestPoint)
    {
        CurrentEmissions = emissions;
        _currentEmissionsHighLevel = highestPoint;

        for (int i = 0; i < lastTippingPoint; i++)
        {
            _tippingPoints[i].Reached = true;
            if (_tippingPoints[i].View != null)
            {
                _tippingPoints[i].View.SetReached(true);
            }
        }

        UpdateRider();
    }

    /// <summary>
    /// Lowers the hardcore peak toward the current value by RemoveMaxEmissionPerRound each round,
    /// never below it: peak 800, current 500 and step 200 give 600, then 500.
    /// </summary>
    public void OnRound()
    {
        //Reduce the high level indicator HC Mode
        if (_currentEmissionsHighLevel > _currentEmissions)
        {
            _currentEmissionsHighLevel -= _gameManager.InitData.RemoveMaxEmissionPerRound;
            if (_currentEmissionsHighLevel < _currentEmissions)
            {
                _currentEmissionsHighLevel = _currentEmissions;
            }
            UpdateRider();
        }
    }

    public override string GetName()
    {
        return ((LocalizedString)"emissions").ToString();
    }
}
