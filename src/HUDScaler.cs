/*
 * Keeps the HUD a constant on-screen size by scaling it against the camera's orthographic size and
 * narrow-screen aspect. Awake fixes the camera size to 540, hands the camera to every alignment
 * container, and applies the first scale. Update reapplies the scale when the resolution or camera
 * size changes; resolution changes also refresh all containers afterward.
 */
using UnityEngine;

public class HUDScaler : MonoBehaviour
{
    public static Vector2 ReferenceResolution = new(1920, 1080);
    
    public Camera Camera;

    private float _defaultCamSize;
    
    private float _lastSize;
    private float _screenScale = 1;
    private Vector2 _lastResolution;
    
    private HudAlignContainer[] _containers;
    private HudAlignVertical[] _containersVerticals;

    private void Awake()
    {
        // The HUD's z is published through Utility before any scaling.
        Utility.HudZOffset = transform.localPosition.z;
        
        transform.localScale = Vector3.one;

        Camera.orthographicSize = ReferenceResolution.y/2;

        _defaultCamSize = Camera.orthographicSize;
        
        _lastSize = _defaultCamSize;
        
        
        // Passing true includes inactive containers, so hidden HUD parts are also wired to the
        // camera and refreshed.
        _containers = FindObjectsOfType<HudAlignContainer>(true);
        _containersVerticals = FindObjectsOfType<HudAlignVertical>(true);
        
        for (int i = 0; i < _containers.Length; i++)
        {
            _containers[i].Camera = Camera;
        }

        for (int i = 0; i < _containersVerticals.Length; i++)
        {
            _containersVerticals[i].Camera = Camera;
        }

        ChangeResolution();
    }

    
    private void Update()
    {
        if (_lastResolution != new Vector2(Screen.width, Screen.height))
        {
            ChangeResolution();
        }

        if (Mathf.Abs(Camera.orthographicSize - _lastSize) > .001f)
        {
            Resize();
        }
    }

    private void Resize()
    {
        _lastSize = Camera.orthographicSize;
        
        // Doubling the orthographic size to 1080 gives scale 2, keeping the HUD the same size on
        // screen; the aspect scale of narrow screens applies on top.
        var scaler = _lastSize / _defaultCamSize;

        transform.localScale = Vector3.one * scaler * _screenScale;
    }

    private void ChangeResolution()
    {
        float screenAspect = Screen.width / (float)Screen.height;
        float referenceAspect = (ReferenceResolution.x / ReferenceResolution.y);

        if (screenAspect < referenceAspect)
        {
            float heightScale = (ReferenceResolution.y / Screen.height);

            // On a 4:3 screen this is 0.75; at 16:9 or wider it stays 1.
            _screenScale = ((Screen.width/ReferenceResolution.x) * heightScale);
        }
        else
        {
            _screenScale = 1;
        }
        Resize();
        
        _lastResolution = new Vector2(Screen.width, Screen.height);

        for (int i = 0; i < _containers.Length; i++)
        {
            // Containers refresh only after the new scale is applied, so they align against the
            // updated HUD.
            _containers[i].Refresh();
        }

        for (int i = 0; i < _containersVerticals.Length; i++)
        {
            _containersVerticals[i].Refresh();
        }
    }
}
