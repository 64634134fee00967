using UnityEngine;

/// <summary>
/// Shrinks the object uniformly when the screen is narrower than 16:9 and restores scale 1
/// otherwise. It rechecks every frame; the stored resolution starts at zero, so the first Update
/// always applies.
/// </summary>
public class HudResolutionFitter : MonoBehaviour
{
    public static Vector2 ReferenceResolution = new(1920, 1080);
    
    private Vector2 _lastResolution;
    
    private void Update()
    {
        if (_lastResolution != new Vector2(Screen.width, Screen.height))
        {
            ChangeResolution();
        }
    }

    private void ChangeResolution()
    {
        float screenAspect = Screen.width / (float)Screen.height;
        float referenceAspect = (ReferenceResolution.x / ReferenceResolution.y);

        if (screenAspect < referenceAspect)
        {
            float heightScale = (ReferenceResolution.y / Screen.height);

            // At 1440x1080 the aspect is 1.33; height scale 1080/1080 is 1, so the scale is
            // 1440/1920, which is 0.75.
            float scale = ((Screen.width/ReferenceResolution.x) * heightScale);
            
            transform.localScale = Vector3.one * scale;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
        
        _lastResolution = new Vector2(Screen.width, Screen.height);
    }
}
