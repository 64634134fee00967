/*
 * Gives the button a pressed look driven by HandleInput: a touch that begins inside the collider
 * lowers the button by 4 units and recolours it, and the release puts it back and calls Select
 * only when the press qualifies.
 */
using UnityEngine;

namespace UI
{
    public class ButtonWithDownState : Button
    {
        private Vector3 _startPos;
        private Vector3 _lastInput;
        private bool _pressed;
        private Vector2 _startSize;

        /// <summary>
        /// Incremented on every HandleInput call that gets past the disabled and started checks.
        /// </summary>
        public int HasInput;
        private bool _hasStarted = false;
        
        private void Start()
        {
            // Input is ignored until Start has captured the rest position; before that the release
            // would move the button to the zero vector.
            _hasStarted = true;
            _startPos = transform.localPosition;
            _startSize = spriteRenderer.size;
        }

        public void RefreshPos()
        {
            // Call this after moving the button, otherwise the next press and release snap it back
            // to the old rest position.
            _startPos = transform.localPosition;
        }

        public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved,
            bool ended)
        {
            if (_disabled) return false;
            if (!_hasStarted) return false;

            HasInput++;
            if (begun && boxCollider.OverlapPoint(inputHUD))
            {
                _lastInput = inputHUD;
                _pressed = true;
                // The press itself returns false; only a release that ends in Select returns true.
                transform.localPosition = _startPos + 4f * Vector3.down;
                spriteRenderer.color = selectedColor;
                return false;
            }

            if (ended)
            {
                // Every release resets position and colour, even one whose touch began somewhere
                // else.
                transform.localPosition = _startPos;
                spriteRenderer.color = defaultColor;
                // A release not preceded by a press on this button, or more than 50 units from the
                // press point, restores the button without selecting it.
                bool pressed = _pressed;
                _pressed = false;
                if (!pressed || Vector3.Distance(_lastInput, inputHUD) > 50f) return false;
                // The press is checked with OverlapPoint, the release with the collider's bounds;
                // both tests use the HUD position.
                if (boxCollider.bounds.Contains(inputHUD))
                {
                    Select();
                    return true;
                }
            }

            return false;
        }
    }
}
