/*
 * While opened, closes a panel on the first left mouse press or touch that starts outside
 * PanelTransform, by invoking CloseCallback once.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClosablePanel : MonoBehaviour
{
    public UnityEvent CloseCallback;
    public RectTransform PanelTransform;
    bool _open;

    public void Open()
    {
        _open = true;
    }

    public void Close()
    {
        _open = false;
    }

    void Update()
    {
        if (!_open)
        {
            return;
        }

        // The flag is cleared along with the callback, so it fires only once for each Open.
        if (Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(PanelTransform, Input.mousePosition))
        {
            CloseCallback.Invoke();
            _open = false;
            return;
        }

        if (Input.touchCount > 0)
        {
            // Only touches that begin this frame count, and the first one outside the panel ends
            // the check.
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    if (!RectTransformUtility.RectangleContainsScreenPoint(PanelTransform, touch.position))
                    {
                        CloseCallback.Invoke();
                        _open = false;
                        return;
                    }
                }
            }
        }
    }
}
