/*
 * Drives the camera from pointer and touch input. One finger, or the midpoint of two, pans it
 * across the XY plane. A pinch or the mouse wheel moves it along Z. Releasing a pan starts a short
 * eased glide in the last drag direction. HandleInput keeps per-gesture state in the fields
 * between calls, so moves only take effect after a begun call has set the anchors. Pan, zoom,
 * glide and ZoomTo all pass positions through GetClippedPosition, and a new press or a zoom kills
 * a running glide first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CameraMovement : BaseInputHandler
{
    [SerializeField] private float zoomSpeed;

    [Range(0, 25)]
    public float InertiaStrength = 1;

    /// <summary>
    /// Each bounds vector holds the minimum in x and the maximum in y, because GetClippedPosition
    /// passes them to Mathf.Clamp in that order.
    /// </summary>
    [SerializeField] private Vector2 cameraBoundsX;
    [SerializeField] private Vector2 cameraBoundsY;
    [SerializeField] private Vector2 zoomBounds;
    
    private Camera _camera;
    private Vector2 _panStartPosition;
    private Vector3 _lastTouchPosition;
    private Vector3 _lastInputPosition;
    private float _lastFingerDistance;
    private bool _wasZoomingLastFrame;
    private float _lastPanTime;
    private float _panStartTime;
    private bool _multipleActiveFingersLastFrame;
    private bool _disableInertia;
    /// <summary>
    /// Start and end points for StartFakeAnim, which snaps the camera to the first point and moves
    /// it linearly to the second over 7 seconds.
    /// </summary>
    private static Vector3 StartPosTemp = new Vector3(62f, 40f, -100f);
    private static Vector3 EndPosTemp = new Vector3(7f, 12f, -100f);
    private bool _inputBeganHere;
    public LeftInfoPanel LeftPanel;
    private bool _twoFingerPan;

    private bool _canMove = true;
    public float ZoomTolerance = 1f;

    private void Start()
    {
        _camera = GetComponent<Camera>();
    }

    public override void ResetTouchCount() {
        _multipleActiveFingersLastFrame = false;
    }
    
    private void StartFakeAnim()
    {
        _camera.transform.position = StartPosTemp;
        _camera.transform.DOMove(EndPosTemp, 7f).SetEase(Ease.Linear);
    }

    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        // While disabled through SetCanMove, every call reports the input as not handled and
        // leaves all gesture state untouched.
        if (!_canMove) {
            return false;
        }
        
        bool handledInput = false;

        // Panel left info input check
        if(LeftPanel.IsOpen) {
            if (Input.touchCount > 0) {
                foreach (Touch touch in Input.touches) {
                    if (touch.position.x < LeftPanel.RightmostX) {
                        _disableInertia = true;
                        return false;
                    }
                }
            }
            else if(inputPos.x < LeftPanel.RightmostX) {
                _disableInertia = true;
                return false;
            }
        }
        
        if (begun)
        {
            // A new press stops a running glide so the camera stays under the finger;
            // _inputBeganHere marks the gesture as started in this handler, which the release
            // glide requires.
            transform.DOKill();
            _inputBeganHere = true;
        }

        if (Input.touchCount == 2)
        {
            var touchZero = Input.touches[0];
            var touchOne = Input.touches[1];
            float currFingerDistance = Vector2.Distance(touchZero.position, touchOne.position);

            float deltaFingerDistance = _lastFingerDistance - currFingerDistance;
            // The first two-finger frame only records the baseline distance. Later frames zoom
            // when the change exceeds ZoomTolerance: going from 200 to 230 pixels gives
            // ZoomCamera(30), which moves the camera toward +Z. A smaller change clears the flag,
            // so the next frame rebases instead of zooming.
            if (_wasZoomingLastFrame is false) {
                _wasZoomingLastFrame = true;
            }
            else if (moved && Mathf.Abs(deltaFingerDistance) > ZoomTolerance) {
                ZoomCamera(-deltaFingerDistance);
                _wasZoomingLastFrame = true;
            }
            else {
                _wasZoomingLastFrame = false;
            }

            _lastFingerDistance = currFingerDistance;
            
            //Input pos becomes the midpoint of two fingers
            inputPos = (touchZero.position + touchOne.position) / 2;

            //Detect if one finger is lifted. Fire started event and set input to the one that's still here
            if ((touchZero.phase == TouchPhase.Ended && touchOne.phase != TouchPhase.Ended) || (touchZero.phase != TouchPhase.Ended && touchOne.phase == TouchPhase.Ended))
            {
                inputPos = touchZero.phase == TouchPhase.Ended ? touchOne.position : touchZero.position;
                // Treating a lifted finger as a new press rebases the pan anchor, so the camera
                // does not jump from the midpoint to the remaining finger.
                begun = true;
            }
            
            //Detect if one of the fingers is pressed. Fire start event
            if ((touchZero.phase == TouchPhase.Began && touchOne.phase != TouchPhase.Began) || (touchZero.phase != TouchPhase.Began && touchOne.phase == TouchPhase.Began))
            {
                begun = true;
            }
        }
        else {
            _wasZoomingLastFrame = false;
        }

        if (Input.touchCount > 2)
        {
            _disableInertia = true;
        }


        float scroll = Input.mouseScrollDelta.y;
        if (Mathf.Abs(scroll) > 0.0001f)
        {
            // Wheel steps are scaled by 150 before ZoomCamera multiplies them by Time.deltaTime
            // and zoomSpeed.
            ZoomCamera(scroll * 150);
        }

        // The depth passed to ScreenToWorldPoint is the negated camera z, so a camera at z = -100
        // projects screen points at a depth of 100.
        Vector3 inputScreenPos = new Vector3(inputPos.x, inputPos.y, -transform.position.z);
        Vector3 inputWorldSpace = _camera.ScreenToWorldPoint(inputScreenPos);

        if (begun)
        {
            // A begun call only sets the anchors and timers; it never moves the camera.
            _panStartPosition = inputPos;
            _lastInputPosition = inputWorldSpace;
            _lastPanTime = Time.time;
            _panStartTime = _lastPanTime;
            return false;
        }
        else if (Time.time - _lastPanTime < 0.1f & moved && Input.touchCount <= 2)
        {
            Vector3 inertiaDirection = _lastInputPosition - inputWorldSpace;
            PanCamera(inertiaDirection);
            // The world point is recomputed after the move because the camera has shifted, so the
            // same screen point now maps elsewhere; this keeps the dragged point under the finger.
            _lastInputPosition = _camera.ScreenToWorldPoint(inputScreenPos);
            handledInput = true;
            _lastPanTime = Time.time;
        }
        else if (ended)
        {
            // The glide runs only for a gesture that began here, was not blocked by the left panel
            // or by more than two touches, and lasted over 0.01 s. It scales the last world delta
            // by the screen drag length: a 400-pixel drag with InertiaStrength 1 multiplies the
            // delta by 2, eased over 0.5 s and clamped on each update.
            if (!_disableInertia && _inputBeganHere && Time.time - _panStartTime > 0.01f)
            {
                float length = (_panStartPosition - inputPos).magnitude;

                Vector3 inertiaDirection = _lastInputPosition - inputWorldSpace;
                inertiaDirection.z = 0;

                if (inertiaDirection.magnitude > 0.1f)
                {
                    transform.DOMove(transform.position + inertiaDirection * (length * InertiaStrength * 0.005f), 0.5f).OnUpdate(ClipToBounds).SetEase(Ease.OutQuad);
                }
            }

            _disableInertia = false;
            _inputBeganHere = false;
        }

        return handledInput;
    }

    public override void EndInput()
    {
        _inputBeganHere = false;
    }

    public void PanCamera(Vector3 direction)
    {
        direction.z = 0;
        transform.position += direction;
        ClipToBounds();
    }

    private void ZoomCamera(float offset)
    {
        Vector3 position = _camera.transform.position;
        // Z moves by offset times frame time and zoomSpeed, then is clamped to zoomBounds along
        // with x and y.
        position.z += offset * Time.deltaTime * zoomSpeed;

        // Killing tweens first stops a glide or a ZoomTo tween from overwriting the zoomed
        // position on the next frame.
        _camera.transform.DOKill();
        _camera.transform.position = position;
        ClipToBounds();
    }

    public void ZoomTo(Vector3 worldPos, float duration, UnityAction onEnd = null)
    {
        // The target is clamped before tweening, so the move ends inside the bounds even for an
        // out-of-range worldPos.
        Vector3 clippedPos = GetClippedPosition(worldPos);

        _camera.transform.DOKill();
        _camera.transform.DOMove(clippedPos, duration).OnComplete(() => { if (onEnd != null) onEnd(); }); // Call onEnd if it isnt null
    }

    private void ClipToBounds()
    {
        transform.position = GetClippedPosition(transform.position);
    }

    private Vector3 GetClippedPosition(Vector3 position)
    {
        Vector3 clippedPos;
        clippedPos.x = Mathf.Clamp(position.x, cameraBoundsX.x, cameraBoundsX.y);
        clippedPos.y = Mathf.Clamp(position.y, cameraBoundsY.x, cameraBoundsY.y);
        clippedPos.z = Mathf.Clamp(position.z, zoomBounds.x, zoomBounds.y);
        return clippedPos;
    }
    
    public void SetCanMove(bool canMove)
    {
        _canMove = canMove;
    }

    [ContextMenu("Blur")]
    public void Blur()
    {
        // The Blur component is created and configured only on first use; later calls just
        // re-enable it, so BlurMaterial or BlurShader changes made afterwards are not applied to
        // it.
        var component = gameObject.GetComponent<Blur>();
        if (component == null)
        {
            component = gameObject.AddComponent<Blur>();
            component.blurMaterial = BlurMaterial;
            component.blurShader = BlurShader;
            component.radius = 4f;
            component.qualityIterations = 3;
            component.filter = Filter.Gaussian;
        }
        
        component.enabled = true;
    }

    public Material BlurMaterial;
    public Shader BlurShader;
    
    [ContextMenu("UnBlur")]
    public void UnBlur()
    {
        // Does nothing when Blur was never added.
        var component = GetComponent<Blur>();
        if (component == null) return;
        component.enabled = false;
    }
}
