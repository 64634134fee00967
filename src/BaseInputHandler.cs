/*
 * Gives input handlers a no-op default: enabling registers the component with InputManager at its
 * Priority, disabling removes it, and subclasses override HandleInput, EndInput or
 * ResetTouchCount.
 */
using UnityEngine;

public class BaseInputHandler : MonoBehaviour, IInputHandler
{
    public int Priority;

    public void OnEnable()
    {
        if (InputManager.Instance != null)
        {
            InputManager.Instance.RegisterInputHandler(this, Priority);
        }
    }

    public void OnDisable()
    {
        InputManager.Instance?.RemoveInputHandler(this);
    }

    public virtual bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        return false;
    }

    public virtual void EndInput()
    {
    }

    public virtual void ResetTouchCount()
    {
    }
}
