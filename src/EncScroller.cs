/*
 * Scrolls a tall content object vertically with mouse drag and the mouse wheel, clamping its local
 * y between 0 and the amount by which VSize exceeds the camera's visible height. Start measures
 * that limit and subscribes to DragListener only when the content overflows. OnMouseDown records
 * the drag origin that OnMouseDrag then offsets from. x is always held at the value captured in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EncScroller : MonoBehaviour
{
    public BoxCollider2D _collider;
    public DragListener DragListener;
    private float _maxY;
    public Camera Cam;

    public float VSize = 1500f;

    private float _dragStartMouseY;
    private float _dragStartY;

    private float _startX;

    public void Awake()
    {
        // Captured before any scrolling so every later position write can keep the same x.
        _startX = transform.localPosition.x;
    }
    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Waits one frame before reading the camera, so changes made to it during the first frame
        // are included.
        yield return null;
        // For a camera centred at y 0 whose top edge is at 540, this gives 1080; with VSize 1500
        // the limit becomes 420.
        float screenSizeWorld = Cam.ViewportToWorldPoint(new Vector3(1, 1)).y * 2;
        _maxY = VSize - screenSizeWorld;
        Debug.Log("max " + _maxY + "  screensize " + screenSizeWorld);
        
        // Content that fits on screen gets a limit of 0 and no drag subscriptions, so only the
        // wheel handler can move it, and it clamps to 0.
        if (_maxY < 0)
        {
            _maxY = 0;
        }
        else
        {
            DragListener.OnDragEvent.AddListener(OnMouseDrag);
            DragListener.OnMouseDownEvent.AddListener(OnMouseDown);
        }
    }

    /// <summary>
    /// Recomputes the limit like Start and snaps the content back to y 0, but does not add drag
    /// listeners.
    /// </summary>
    public void Init()
    {
        float screenSizeWorld = Cam.ViewportToWorldPoint(new Vector3(1, 1)).y * 2;
        _maxY = VSize - screenSizeWorld;
        
        if (_maxY < 0)
        {
            _maxY = 0;
        }

        transform.localPosition = new Vector3(_startX, 0, 0);
    }
    
    void OnMouseDown()
    {
        // Uses the scroller's own screen depth so the mouse is projected onto the scroller's
        // plane.
        float z = Cam.WorldToScreenPoint(this.gameObject.transform.position).z;
        var mousePosition = Input.mousePosition;
        Vector3 startPos = Cam.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, z));

        _dragStartMouseY = startPos.y;
        _dragStartY = transform.localPosition.y;
    }

    void OnMouseDrag()
    {
        float z = Cam.WorldToScreenPoint(this.gameObject.transform.position).z;
        var mousePosition = Input.mousePosition;
        Vector3 mouseWorldPos = Cam.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, z));

        // Moves by the mouse's world-space travel since the press: starting at 100 with the mouse
        // 50 higher gives 150, clamped to 0..limit.
        var targetY = Mathf.Clamp(_dragStartY + mouseWorldPos.y - _dragStartMouseY, 0, _maxY);
        
        transform.localPosition = new Vector3(_startX, targetY, 0);
    }
    
    private void OnMouseOver()
    {
        float scrollInput = Input.mouseScrollDelta.y;
        if (Mathf.Abs(scrollInput) > 0.05f)
        {
            // Wheel up lowers y. At 60 fps one frame of input moves 200 units, then the result is
            // clamped.
            float scrollDelta = scrollInput > 0 ? -12000 : 12000;
            scrollDelta *= Time.deltaTime;
            var targetY = Mathf.Clamp(transform.localPosition.y + scrollDelta, 0, _maxY);
        
            transform.localPosition = new Vector3(_startX, targetY, 0);
        }
    }
}
