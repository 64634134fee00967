/*
 * Places an object a Height offset inside the bottom or top of the camera's viewport, shrinking
 * the offset when the safe area is narrower than the reference aspect. Camera must be set before
 * Refresh.
 */
using UnityEngine;

public class HudAlignVertical : MonoBehaviour
{
    public int Height;

    [HideInInspector]
    public Camera Camera;

    public EAlign Align;

    public void Refresh()
    {
        Rect safeArea = Screen.safeArea;
        float safeAreaWidth = safeArea.width;
        float safeAreaAspect = safeAreaWidth / safeArea.height;
        // A viewport y of 0 or 1 is the full camera bottom or top, not the safe-area edge.
        Vector3 origin = Camera.ViewportToWorldPoint(new Vector3(0, GetAlignY(), 1));
        // scaling factor for width of safe area UI
        float scale = 1;

        // scale safeAreaWidth to be in reference resolution
        if ((safeAreaAspect < HUDScaler.ReferenceResolution.x / HUDScaler.ReferenceResolution.y))
        {
            float heightScale = HUDScaler.ReferenceResolution.y / Screen.safeArea.height;
            scale = Screen.safeArea.width / HUDScaler.ReferenceResolution.x * heightScale;
        }

        // Bottom alignment moves the object up from the edge and top alignment moves it down.
        // Other alignments leave the position unchanged.
        switch (Align)
        {
            case EAlign.AlignBottom:
                transform.position = new Vector3(transform.position.x, origin.y + (Height * scale), transform.position.z);
                break;
            case EAlign.AlignTop:
                transform.position = new Vector3(transform.position.x, origin.y - (Height * scale), transform.position.z);
                break;
        }
    }


    float GetAlignY()
    {
        switch (Align)
        {
            case EAlign.AlignBottom:
                return 0;
            case EAlign.AlignTop:
                return 1;
        }
        return 0;
    }
}
