/*
 * Switches the camera background between two dark grays, darker when hcmode is true, and tints
 * FadePattern to match while keeping its alpha.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraBackground : MonoBehaviour
{
    private Camera _cam;
    public SpriteRenderer FadePattern;
    void Awake()
    {
        _cam = GetComponent<Camera>();
    }

	public void SetColor (bool hcmode)
	{
		// SetColor may run before Awake has cached the camera.
		if (_cam == null)
		{
			_cam = GetComponent<Camera>();
		}
		
		_cam.backgroundColor = hcmode ? new Color(0.09f,0.09f,0.09f, 1) : new Color (0.14f, 0.14f, 0.14f, 1);
		Color transpcol = _cam.backgroundColor;
		transpcol.a = FadePattern.color.a;
		FadePattern.color = transpcol;
	}
}
