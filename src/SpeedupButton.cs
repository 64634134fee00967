/*
 * Fast-forwards game time while a press stays inside boxCollider. After more than one second of
 * held contact, Time.timeScale becomes 3. Ending the press, moving after leaving the box, or
 * starting a press elsewhere sets it back to 1. It always returns false, so the input is never
 * reported as consumed.
 */
using UnityEngine;

public class SpeedupButton : BaseInputHandler
{
    [SerializeField] protected BoxCollider2D boxCollider;

    private float _pressTime;
    private bool _inProgress;

    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        if (begun)
        {
            if (boxCollider.bounds.Contains(inputHUD))
            {
                _pressTime = 0;
                _inProgress = true;
            }
            else
            {
                Time.timeScale = 1;
            }

        }
        
        if (_inProgress)
        {
            if (boxCollider.bounds.Contains(inputHUD))
            {
                // Time.deltaTime is scaled by Time.timeScale, so at scale 0 the hold never reaches
                // the one-second threshold.
                _pressTime += Time.deltaTime;
                if (_pressTime > 1)
                {
                    Time.timeScale = 3;
                }
            }
            else
            {
                _inProgress = false;
            }
        }
        else if(moved)
        {
            Time.timeScale = 1;
        }

        if (ended)
        {
            _inProgress = false;
            Time.timeScale = 1;
        }

        return false;
    }
}
