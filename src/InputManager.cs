using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the pointer each frame and passes it to the registered handlers, highest priority first,
/// until one of them claims it.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    public Camera HudCamera;

    private readonly List<(IInputHandler Handler, int Priority)> _handlers = new List<(IInputHandler, int)>();

    private void Awake()
    {
        Instance = this;
    }

    public void RegisterInputHandler(IInputHandler handler, int priority)
    {
        RemoveInputHandler(handler);
        int index = _handlers.FindIndex(h => h.Priority < priority);
        _handlers.Insert(index < 0 ? _handlers.Count : index, (handler, priority));
    }

    public void RemoveInputHandler(IInputHandler handler)
    {
        _handlers.RemoveAll(h => h.Handler == handler);
    }

    private void Update()
    {
        Vector2 position;
        bool begun, moved, ended;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            position = touch.position;
            begun = touch.phase == TouchPhase.Began;
            ended = touch.phase == TouchPhase.Ended;
            moved = !begun && !ended;
        }
        else
        {
            position = Input.mousePosition;
            begun = Input.GetMouseButtonDown(0);
            ended = Input.GetMouseButtonUp(0);
            moved = Input.GetMouseButton(0) && !begun;
        }

        // The HUD point lies on the HUD plane, HudZOffset in front of the HUD camera; the world point
        // lies on the board plane z = 0.
        Vector3 inputHUD = HudCamera.ScreenToWorldPoint(new Vector3(position.x, position.y, Utility.HudZOffset));
        Camera main = Camera.main;
        Vector3 inputWorld = main.ScreenToWorldPoint(new Vector3(position.x, position.y, -main.transform.position.z));

        foreach (var (handler, _) in _handlers.ToArray())
        {
            if (handler.HandleInput(position, inputHUD, inputWorld, begun, moved, ended))
            {
                break;
            }
        }

        if (ended)
        {
            foreach (var (handler, _) in _handlers.ToArray())
            {
                handler.EndInput();
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        foreach (var (handler, _) in _handlers.ToArray())
        {
            handler.ResetTouchCount();
        }
    }
}
