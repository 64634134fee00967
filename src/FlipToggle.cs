/*
 * Mirrors a toggle's background image horizontally to show which side is selected. A negative x
 * scale means left; the magnitude is preserved.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlipToggle : MonoBehaviour
{
    public Image ToggleBg;
    public void SetToggleImage(bool leftSelected)
    {
        Vector3 localScale = ToggleBg.rectTransform.localScale;
        // Sets the sign explicitly, so repeated calls with the same value are stable, unlike
        // FlipToggleImage.
        localScale.x = leftSelected ? -Mathf.Abs(localScale.x) : Mathf.Abs(localScale.x);
        
        ToggleBg.rectTransform.localScale = localScale;
    }
    
    public void FlipToggleImage()
    {
        Vector3 localScale = ToggleBg.rectTransform.localScale;
        localScale.x = -localScale.x;
        
        ToggleBg.rectTransform.localScale = localScale;
    }
}
