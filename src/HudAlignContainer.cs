/*
 * Places an object at the left or right edge of the screen's safe area in world space, offset
 * inward by Width. SetValues copies Width and Align from another container. Camera must be
 * assigned before Refresh, which reads the safe area again on each call.
 */
using UnityEngine;

public class HudAlignContainer : MonoBehaviour
{
    public int Width;

    [HideInInspector]
    public Camera Camera;

    public EAlign Align;

    Rect _safeArea;

    public void SetValues(HudAlignContainer other)
    {
        if (other == null)
        {
            Debug.LogWarning("HudAlignContainer is null, probably because no HudAlignContainer component was found.");
            return;
        }
        Width = other.Width;
        Align = other.Align;
    }

    public void Refresh()
    {
        _safeArea = Screen.safeArea;
        float safeAreaWidth = _safeArea.width;
        float safeAreaAspect = safeAreaWidth / _safeArea.height;
        Vector3 origin = Camera.ScreenToWorldPoint(new Vector3(GetAlignX(), 0, 1));
        // scaling factor for width of safe area UI
        float scale = 1;
        
        // scale safeAreaWidth to be in reference resolution
        if ((safeAreaAspect < HUDScaler.ReferenceResolution.x / HUDScaler.ReferenceResolution.y))
        {
            // Scale reduces to the safe-area aspect over the reference aspect: with a safe aspect
            // of 1.5 and a reference aspect of 2 it is 0.75, so a Width of 200 shifts a
            // right-aligned object by 150 world units.
            float heightScale = HUDScaler.ReferenceResolution.y / _safeArea.height;
            scale = _safeArea.width / HUDScaler.ReferenceResolution.x * heightScale;
        }

        switch (Align)
        {
            case EAlign.AlignRight:
                transform.position = new Vector3(origin.x - (Width * scale), transform.position.y, transform.position.z);
                break;
            case EAlign.AlignLeft:
                transform.position = new Vector3(origin.x, transform.position.y, transform.position.z);
                break;
        }
    }

    float GetAlignX()
    {
        switch (Align)
        {
            case EAlign.AlignRight:
                return _safeArea.xMax;
            case EAlign.AlignLeft:
                return _safeArea.xMin;
        }
        // Any other alignment uses screen x 0.
        return 0;
    }
}
