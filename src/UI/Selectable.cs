using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    /// <summary>
    /// Sprite control on the HUD that a press inside its collider selects.
    /// </summary>
    public class Selectable : BaseInputHandler
    {
        [SerializeField] protected SpriteRenderer spriteRenderer;
        [SerializeField] protected BoxCollider2D boxCollider;
        [SerializeField] protected Color selectedColor = Color.white;
        [SerializeField] protected Color defaultColor = Color.white;

        public UnityEvent OnSelect;

        protected bool _selected;
        protected bool _disabled;

        public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved,
            bool ended)
        {
            if (_disabled || !begun || !boxCollider.OverlapPoint(inputHUD)) return false;

            Select();
            return true;
        }

        public virtual void Select()
        {
            _selected = true;
            spriteRenderer.color = selectedColor;
            OnSelect.Invoke();
        }

        public virtual void Deselect()
        {
            _selected = false;
            spriteRenderer.color = defaultColor;
        }

        public void Disable()
        {
            _disabled = true;
        }

        /// <summary>
        /// The colour becomes the resting colour, so a later Deselect or release keeps it.
        /// </summary>
        public void ChangeColor(Color color)
        {
            defaultColor = color;
            spriteRenderer.color = color;
        }
    }
}
