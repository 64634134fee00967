/*
 * Fades a whole hierarchy between colour and greyscale. Init gives every child SpriteRenderer one
 * shared new material whose effect amount is tweened, and stores each child TextMeshPro colour so
 * it can be tweened toward a luminance grey. Init runs lazily from Start or from any public call,
 * so Desaturate works before Start, but renderers added later are not picked up.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

// this class is supposed to go onto a parent object.
// then call Desaturate(time) on it.
// it then finds all spriteRenderers inside that hierarchy and desaturates them.
// same for TMPro text
public class GreyScaleGroup : MonoBehaviour
{
    SpriteRenderer[] _sprites;
    TextMeshPro[] _texts;

    /// <summary>
    /// These colours are captured once in Init, so every later fade lerps from the originals rather
    /// than from an already greyed colour.
    /// </summary>
    Color[] _origTextColor;

    int _effectAmount;
    float _currentAmount;

    bool _inited = false;

    Material Mat;

    void Start()
    {
        if (!_inited) Init();
    }

    void Init()
    {
        _sprites = GetComponentsInChildren<SpriteRenderer>();
        _effectAmount = Shader.PropertyToID("_EffectAmount");
        Mat = new Material(Shader.Find("MileRix/GrayScale"));
        Mat.SetFloat(_effectAmount, 0);

        foreach (SpriteRenderer sr in _sprites)
        {
            sr.material = Mat;
        }

        _texts = GetComponentsInChildren<TextMeshPro>();
        _origTextColor = new Color[_texts.Length];
        for (int i = 0; i < _texts.Length; i++)
        {
            TextMeshPro text = _texts[i];
            _origTextColor[i] = text.color;
        }
        _currentAmount = 1;

        _inited = true;
    }

    public void Desaturate(float time=0.1f)
    {
        if (!_inited) Init();

        SaturationTo(0, time);
    }

    public void Saturate(float time=0.1f)
    {
        if (!_inited) Init();

        SaturationTo(1, time);
    }

    // 0 greyscale, 1 color
    public void SaturationTo(float endValue, float time=0.1f)
    {
        if (!_inited) Init();

        endValue = Mathf.Clamp01(endValue);
        float tempAmount = 1f - _currentAmount;
        // The shader property is driven as one minus saturation, so a saturation of 0 tweens it
        // toward 1.
        DOTween.To(() => { return tempAmount; }, (a) => { Mat.SetFloat(_effectAmount, a); }, 1f - endValue, time);

        for (int i = 0; i < _texts.Length; i++)
        {
            TextMeshPro text = _texts[i];
            Color col = _origTextColor[i];
            Color greyCol = GetGrey(col, endValue);
            text.DOColor(greyCol, time);
        }
        _currentAmount = endValue;
    }

    Color GetGrey(Color c, float saturation=1)
    {
        // This is a weighted luminance: pure red (1,0,0) gives 0.3, so at saturation 0 it becomes
        // (0.3,0.3,0.3) with alpha kept.
        float Value = Vector3.Dot(new Vector3(c.r,c.g,c.b), new Vector3(0.3f, 0.59f, 0.11f));
        return Color.Lerp(new Color(Value, Value, Value, c.a), c, saturation);
    }
}
