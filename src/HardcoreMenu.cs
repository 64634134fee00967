/*
 * Holds global settings in static fields and animates the hardcore-mode menu. StartAnim plays
 * entry tweens and records in the save profile that the screen was seen, while
 * PlayDisabledInfoAnim briefly shows an info text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class GameSettings
{
    public static bool HardcoreModeOn = false;
    public static float MusicVolume = 1.0f;
    public static float SoundVolume = 1.0f;

}

public class HCMenu : MonoBehaviour
{
    public Image Background;
    public RectTransform ButtonLeft;
    public RectTransform ButtonRight;
    public GameObject ButtonHardcoreDisabled;
    public TextMeshProUGUI DisabledHcInfoText;

    /// <summary>
    /// Each tween uses From, so elements start offset or transparent and move back to their current
    /// layout.
    /// </summary>
    public void StartAnim()
    {
        // anim background
        Background.DOFade(0, 0.2f).From();

        // anim button left
        ButtonLeft.DOAnchorPosX(ButtonLeft.anchoredPosition.x + 105, 0.2f).From();
        
        // anim button right
        RectTransform rButtonRight = ButtonRight;
        // When the right button is hidden, the disabled hardcore button is animated in its place.
        if (!ButtonRight.gameObject.activeSelf)
        {
            rButtonRight = ButtonHardcoreDisabled.GetComponent<RectTransform>();
        }
        rButtonRight.DOAnchorPosX(rButtonRight.anchoredPosition.x - 105, 0.2f).From();

        SaveManager.HCScreenSeen = true;
        SaveManager.SaveProfile();
    }

    public void PlayDisabledInfoAnim()
    {
        DisabledHcInfoText.gameObject.SetActive(true);
        // Killing running tweens first lets repeated taps restart the fade from transparent
        // instead of stacking callbacks.
        DisabledHcInfoText.DOKill();
        Color c = DisabledHcInfoText.color;
        c.a = 0;
        DisabledHcInfoText.color = c;
        DisabledHcInfoText.DOFade(1, 0.2f).OnComplete(() =>
        {
            DisabledHcInfoText.DOFade(0, 0.2f).SetDelay(3f).OnComplete(()=>
            {
                DisabledHcInfoText.gameObject.SetActive(false);
            });
        });
    }
}
