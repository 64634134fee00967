/*
 * Draws an upgrade card from its UpgradeCardSO: name, emissions, speed arrows, sector backgrounds
 * and a colour scheme picked by sector, rarity and whether the card upgrades further. Init looks
 * the sector up through the GameManager and passes it to InitWithData, which can also be called
 * directly with sector data. After that the owner drives the effects: Shine restarts a shader
 * shine whose time value Update advances each frame, ShowCog and ShowStar run looping DOTween
 * sequences that are killed before being rebuilt, and SaturationTo fades through the grey-scale
 * group.
 */
using System;
using DG.Tweening;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UpgradeCardGFX : MonoBehaviour
{
    [SerializeField] private TextMeshPro nameText;
    [SerializeField] private TextMeshPro emissionsText;
    [SerializeField] private SpeedArrows speedArrows;
    [Header("Graphics")] [SerializeField] private SpriteRenderer background;
    [SerializeField] private SpriteRenderer loadingBarBackground;
    [SerializeField] private SpriteRenderer loadingBarFill;
    [SerializeField] private SpriteRenderer backgroundDetail1;
    [SerializeField] private SpriteRenderer backgroundDetail2;
    [SerializeField] private SpriteRenderer illustration;
    [SerializeField] private SpriteRenderer shine;
    [SerializeField] private SpriteRenderer cog;
    [SerializeField] private SpriteRenderer star;
    [SerializeField] private GreyScaleGroup greyScaleGroup;
    [SerializeField] private SpriteRenderer outline;
    [SerializeField] private Sprite outlineWithNoBottom;

    /// <summary>
    /// The property id is looked up once, so Update does not resolve the shader property name every
    /// frame.
    /// </summary>
    private static readonly int TimeValue = Shader.PropertyToID("_TimeValue");

    public string GetName()
    {
        return nameText.text;
    }

    /// <summary>
    /// Reading shine.material gives the renderer its own material instance, so setting the time
    /// value animates only this card's shine.
    /// </summary>
    private Material shineMat;
    /// <summary>
    /// Only Init sets this; ShowStar's completion callback reads it, so Bronze cards need Init and
    /// not only InitWithData.
    /// </summary>
    private GameManager _gameManager;

    public void Init(GameManager gameManager, UpgradeCardSO data)
    {
        _gameManager = gameManager;
        var sector = gameManager.GetSectorByType(data.SectorType);
        // A card without its own sprite falls back to the sector's default illustration;
        // InitWithData applies the same rule again.
        illustration.sprite = data.Sprite == null ? sector.Data.DefaultCardIllustration : data.Sprite;
        InitWithData(data, sector.Data, gameManager.ColorSchemes);
    }

    public void InitWithData(UpgradeCardSO data, SectorCardSO sector, ColorSchemes colorSchemes)
    {
        nameText.text = data.GetName();
        emissionsText.text = data.Emissions.ToString();
        emissionsText.gameObject.SetActive(data.Emissions != 0);
        speedArrows.ShowArrows(data.Speed);

        // Scheme index 0 is used for cards that upgrade further and 4 for cards whose UpgradesTo
        // is null or empty.
        var schemeIndex = 0;
        if (data.UpgradesTo == null || data.UpgradesTo.Length == 0)
        {
            schemeIndex = 4;
        }
        
        var scheme = colorSchemes.GetScheme(data.SectorType, schemeIndex, data.Rarity);
        
        illustration.sprite = data.Sprite == null ? sector.DefaultCardIllustration : data.Sprite;

        background.color = scheme.BackgroundColor;

        backgroundDetail1.color = scheme.BackgroundDetail1;
        backgroundDetail1.sprite = sector.Background1;
        backgroundDetail2.color = scheme.BackgroundDetail2;
        backgroundDetail2.sprite = sector.Background2;

        illustration.color = scheme.IllustrationTint;
        loadingBarBackground.color = scheme.PrimaryColor;
        loadingBarFill.color = scheme.IllustrationTint;
        // Negative emissions get a fixed colour instead of the scheme's primary colour.
        emissionsText.color = data.Emissions < 0 ? new Color(163/255f, 213/255f, 32/255f) : scheme.PrimaryColor;
        speedArrows.SetColor(scheme.PrimaryColor);

        // The shine renderer is optional; without it shineMat stays unset and Update does nothing.
        if (shine != null)
        {
            // The shine uses data.Sprite itself, so it is null on cards that fall back to the
            // default illustration.
            shine.sprite = data.Sprite;
            shine.color = scheme.IllustrationTint;
            shineMat = shine.material;
        }

        // Only Bronze shows the star; for any other rarity, running star tweens are killed before
        // hiding, so a card set up again after being Bronze stops pulsing.
        if (data.Rarity == ERarity.Bronze)
        {
            ShowStar();
        }
        else if (star != null)
        {
            star.transform.DOKill();
            _starSequence?.Kill();
            star.gameObject.SetActive(false);
        }

        // These shifts are relative, so each call with one of these ids lowers the illustration by
        // 50 and the cog by 100 from where they are; ShowCog(true) later sets an absolute cog
        // position instead.
        if (data.Id == UpgradeCard.RandomUpgradeID || data.Id == SectorCard.ZoneIncreaseID)
        {
            illustration.transform.localPosition += Vector3.down * 50f;
            backgroundDetail1.gameObject.SetActive(false);
            backgroundDetail2.gameObject.SetActive(false);
            outline.sprite = outlineWithNoBottom;
            cog.transform.localPosition += Vector3.down * 100f;
        }
    }

    public void Shine(bool show)
    {
        // Shine(false) only hides the object; Shine(true) also sets the shader time back to -2.7,
        // and Update counts up from there.
        shine.gameObject.SetActive(show);
        shine.enabled = true;
        if (show) _shineTime = -2.7f;
    }

    private float _shineTime = 0;
    private Sequence _cogSequence;

    public void ShowCog(bool available)
    {
        // Current tweens and the stored loop are killed first, so repeated calls do not stack
        // loops.
        cog.transform.DOKill();
        _cogSequence?.Kill();
        if (!available)
        {
            // When unavailable the cog shrinks to zero scale and keeps its position.
            cog.transform.DOScale(Vector3.zero, 0.2f);
            return;
        }

        cog.transform.localPosition = new Vector3(-107, -95);

        cog.transform.DOScale(1f, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            // The position is set again once the scale-up ends, so the loop always starts from
            // (-107, -95).
            cog.transform.localPosition = new Vector3(-107, -95);
            // Each cycle rises to y -55 in 0.3 s, bounces back to -95 in 0.8 s and waits 1.5 s,
            // 2.6 s in all, repeating without end.
            _cogSequence = DOTween.Sequence().Append(cog.transform.DOLocalMoveY(-55, 0.3f).SetEase(Ease.InOutSine))
                .Append(cog.transform.DOLocalMoveY(-95, 0.8f).SetEase(Ease.OutBounce)).AppendInterval(1.5f)
                .SetLoops(-1);
        });
    }

    private Sequence _starSequence;

    public void ShowStar()
    {
        // Cards without a star renderer skip the star entirely.
        if (star == null) return;

        star.gameObject.SetActive(true);
        star.transform.DOKill();
        _starSequence?.Kill();
        star.transform.DOScale(1f, 0.1f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            // While the win tutorial is unseen, each star that finishes scaling in starts it,
            // anchored to that star's transform.
            if (!_gameManager.TutorialManager.WinTutorialSeen()) _gameManager.TutorialManager.StartWinTutorial(star.transform);
            // Each pulse shrinks to 0.7 in 0.3 s, returns to 1 in 0.3 s and waits 1.5 s, 2.1 s per
            // cycle, repeating without end.
            _starSequence = DOTween.Sequence().Append(star.transform.DOScale(0.7f, 0.3f).SetEase(Ease.InOutSine))
                .Append(star.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBounce)).AppendInterval(1.5f)
                .SetLoops(-1);
        });
    }

    public void SaturationTo(float endValue, float time = 0.1f)
    {
        greyScaleGroup.SaturationTo(endValue, time);
    }

    private void Update()
    {
        // Time advances only while a shine material exists; the shader gets the value before this
        // frame's deltaTime is added.
        if (shine != null)
            if (shineMat != null)
            {
                shineMat.SetFloat(TimeValue, _shineTime);
                _shineTime += Time.deltaTime;
            }
    }
}
