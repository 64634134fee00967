/*
 * Mirrors a toggle background by negating its x scale. SetToggleImage flips only when the left
 * option is selected, so the result depends on the current sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsToggle : MonoBehaviour
{
    public Image ToggleBg;

    public void SetToggleImage(bool leftSelected)
    {
        var s = ToggleBg.rectTransform.localScale;
        s.x = leftSelected ? -s.x : s.x;
        ToggleBg.rectTransform.localScale = s;
    }

    public void FlipToggleImage()
    {
        var s = ToggleBg.rectTransform.localScale;
        s.x = -s.x;
        ToggleBg.rectTransform.localScale = s;
    }
}
