/*
 * Shows a circular fill gauge split into partitions for a required count, and turns presses on its
 * collider into Tapped events that repeat faster while held. SetRequiredAmount and SetZero set the
 * partition count and _currentMax, and AddOne and RemoveOne step _currentVal. SetProgressPercent
 * maps the ratio to the fill shader's Arc2 angle and to the text and mid-fill colours. A full
 * gauge triggers the particles, and a zero amount disables input.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class CoinPriceDisplay : BaseInputHandler
{
    public SpriteRenderer FillSprite;
    public SpriteRenderer RedSprite;
    public SpriteRenderer LineSprite;
    public SpriteRenderer MidFillSprite;
    public SpriteRenderer BackFillSprite;
    public GameObject Partition;
    public TextMeshPro Text;
    public Color Color; 
    public Color ColorFaded;
    public Color ColorFadedDark;
    [HideInInspector] public UnityEvent Tapped;
    public CoinParticles Particles;

    private List<GameObject> _partitions = new List<GameObject>();
    private Collider2D _collider;
    private Material _fillMat;
    private Color _textColor;
    private int _currentVal;
    private int _currentMax;
    private Vector3 _startPos;
    private Vector3 _lastInput;
    private bool _disableInput;
    private float _inputStart;
    private int _timesTapped;
    private bool _inputHeld;
    
    private static readonly int Angle = Shader.PropertyToID("_Angle");
    private static readonly int Arc1 = Shader.PropertyToID("_Arc1");
    private static readonly int Arc2 = Shader.PropertyToID("_Arc2");

    private void Awake()
    {
        _startPos = transform.localPosition;
        // A new material from the same shader gives this gauge its own arc values, so setting them
        // does not touch other sprites that share the original material.
        _fillMat = new Material(FillSprite.material.shader);
        FillSprite.material = _fillMat;
        FillSprite.color = Color;
        MidFillSprite.color = ColorFadedDark;
        BackFillSprite.color = ColorFaded;

        _fillMat.SetFloat(Angle, 270);
        _fillMat.SetFloat(Arc1, 0);
        _fillMat.SetFloat(Arc2, 360);
        _collider = GetComponent<Collider2D>();
        _partitions.Add(Partition);

        Particles.Init(Color);
        _textColor = Color;
        Text.color = Color.gray;

        RedSprite.color = new Color(1, 0, 0, 0);

        _currentMax = 1;
        // SetRequiredAmount(0) goes through SetZero, leaving one hidden partition, an empty fill
        // and input disabled.
        SetRequiredAmount(0);
    }
    
    [ContextMenu("EnabledIN")]
    public void EnableInput()
    {
        OnEnable();
        _inputHeld = false;
    }
    
    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        if (_disableInput) return false;

        if (begun && _collider.OverlapPoint(inputHUD))
        {
            _lastInput = inputHUD;
            transform.DOKill();
            transform.DOLocalMoveY(_startPos.y - 4, 0.08f);
            _inputStart = Time.time;
            _timesTapped = 1;
            _inputHeld = true;

        }
        
        // While held over the collider, taps repeat every 0.3 / _timesTapped seconds: the first
        // after 0.3 s, then 0.15, 0.1 and 0.075 s. Each repeat sinks the button a further 0.5
        // units per tap, up to 4 extra units.
        if (_inputHeld && !ended && _collider.OverlapPoint(inputHUD) &&  Time.time - _inputStart > (0.3f * (1.0f / _timesTapped)))
        {
            OnTap();
            _timesTapped++;
            _inputStart = Time.time;
            transform.DOKill();
            transform.DOLocalMoveY(_startPos.y - 4 - Mathf.Min(0.5f * _timesTapped, 4), 0.08f);
            return true;
        }

        if (ended && _inputHeld)
        {
            // Release restores the rest position and taps only if the pointer is still over the
            // collider. A held press that already repeated still taps once more here.
            _inputHeld = false;
            transform.DOKill();
            transform.localPosition = _startPos;
            // A release more than 50 units from the press point counts as a drag and does not tap.
            if (Vector3.Distance(_lastInput, inputHUD) > 50f) return false;
            
            if (_collider.OverlapPoint(inputHUD))
            {
                OnTap();
                return true;
            }
        }
        
        return false;
    }

    public void SignalUnavailable()
    {
        SoundManager.Play(EAudioClip.I_Denied);
        RedSprite.DOKill();
        RedSprite.color = new Color(1, 0, 0, 0.5f);
        RedSprite.DOFade(0, 0.3f);
    }
    
    private void OnTap()
    {
        Tapped.Invoke();
    }

    public void AddOne()
    {
        _currentVal++;
        // The value is capped at _currentMax, so extra calls leave the gauge full but still rerun
        // the full-gauge tween and particles.
        if (_currentVal > _currentMax)
        {
            _currentVal = _currentMax;
        }

        SetProgressPercent((float) _currentVal / _currentMax, 0.15f);
    }

    public void RemoveOne()
    {
        if (_currentVal <= 0) return;
        _currentVal--;
        SetProgressPercent((float) _currentVal / _currentMax, 0.15f);
    }

    public void SetRequiredAmount(int amount)
    {
        if (amount == 0)
        {
            SetZero();
            return;
        }
        
        LineSprite.color = Color.white;
        Text.text = amount.ToString();
        _currentVal = 0;
        SetPartitions(amount);
        SetProgress(0);

        _disableInput = false;
    }

    public void SetZero()
    {
        SetPartitions(1);
        _partitions[0].SetActive(false);
        Text.text = "";
        LineSprite.color = new Color(0, 0, 0, 0.85f);
        _currentVal = 0;
        SetProgress(0);

        _disableInput = true;
    }
    
    public void SetPartitions(int num)
    {
        // An unchanged count above 1 is left alone, but a count of 1 always goes through, because
        // SetZero hides partition 0 and this path shows it again.
        if (num > 1 && _partitions.Count == num) return;

        if (num < 1)
        {
            num = 1;
        }
        

        _currentMax = num;
        // _currentMax keeps the requested count, but above 35 only a single partition is drawn.
        if (num > 35) num = 1;
        
        _partitions[0].SetActive(true);
        // Extra partitions are destroyed from the end, and missing ones are cloned from partition
        // 0 and tinted black; partition 0 keeps its own rotation.
        while (num < _partitions.Count)
        {
            var go = _partitions[^1];
            _partitions.Remove(go);
            Destroy(go);
        }
        
        while (num > _partitions.Count)
        {
            var go = _partitions[0];
            var newGo = Instantiate(go, go.transform.parent);
            newGo.GetComponentInChildren<SpriteRenderer>().color = Color.black;
            _partitions.Add(newGo);
        }

        // Degrees per segment use integer division: 4 partitions give 90, and 7 give 51, leaving
        // the last of the 7 segments 54 degrees wide.
        int chunk = 360 / num;
        
        for (int i = 1; i < _partitions.Count; i++)
        {
            var go = _partitions[i];
            int rot = i * chunk;
            go.transform.rotation = Quaternion.Euler(0, 0, rot);
        }
    }

    public void SetProgress(int count, float time = 0)
    {
        // Count becomes a ratio of _currentMax clamped to 0..1, so counts past the maximum show a
        // full gauge.
        float percentage = Mathf.Clamp01((float)count / _currentMax);
        SetProgressPercent(percentage, time);
    }
    
    private void SetProgressPercent(float percent, float time = 0)
    {
        if (time == 0)
        {
            // Arc2 is the unfilled angle, so 25% progress gives 270 and full gives 0. The text and
            // mid fill switch to their full colours within 0.05 of full.
            _fillMat.SetFloat(Arc2, 360 * (1 - percent));
            Text.color = Math.Abs(percent - 1)  < 0.05f ? _textColor : ColorFaded;
            MidFillSprite.color = Math.Abs(percent - 1) < 0.05f ? ColorFaded : ColorFadedDark;
        }
        else
        {
            DOTween.To(() => _fillMat.GetFloat(Arc2), (a) => _fillMat.SetFloat(Arc2, a), 360 * (1 - percent), time);
            Text.DOColor(Math.Abs(percent - 1) < 0.05f ? _textColor : ColorFaded, time);
            MidFillSprite.DOColor(Math.Abs(percent - 1) < 0.05f ?  ColorFaded : ColorFadedDark, time);
        }

        if (percent >= 1)
        {
            // Reaching full stops this component's coroutines and emits the coin particles after
            // 0.25 s.
            StopAllCoroutines();
            Particles.EmitWithDelay(0.25f);
            return;
        }
    }
}
