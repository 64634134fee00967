using UnityEngine;

/// <summary>Provides some simple functionalities to abstract input to handle begin, move, and end </summary>
public interface IInputHandler
{
    /// <summary>
    /// returns true if the pointer is on an interactable card
    /// </summary>
    bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended);

    /// <summary>
    /// this callback signals the end of the touch
    /// </summary>
    void EndInput();

    /// <summary>
    /// This callback serves to fix the state machine when the touches are reset from outside
    /// </summary>
    void ResetTouchCount();
}
