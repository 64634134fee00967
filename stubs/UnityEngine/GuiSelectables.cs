// Stand-in for the Unity engine's uGUI controls (UnityEngine.UI), not the engine itself.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color selectedColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public ColorBlock colors = new ColorBlock
        {
            normalColor = Color.white,
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f)
        };

        /// <summary>False when this or a CanvasGroup on it or a parent is not interactable.</summary>
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
        }

        /// <summary>A click reaches onClick only while the button is active, interactable and on an enabled canvas.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here, while Unity's Button reacts only to the left button.
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return;
                }
            }
            if (isActiveAndEnabled && IsInteractable())
            {
                _onClick.Invoke();
            }
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        public float minValue;
        public float maxValue = 1f;

        public SliderEvent onValueChanged
        {
            get => _onValueChanged;
        }

        /// <summary>Clamped to minValue..maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get => _value;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == _value)
                {
                    return;
                }
                _value = clamped;
                _onValueChanged.Invoke(clamped);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        /// <summary>The handle follows the pointer along the slider's width (world units are screen pixels).</summary>
        public void OnDrag(PointerEventData eventData)
        {
            // Unlike Unity, which ignores a press or drag unless the slider is active and
            // interactable, this stub sets the value whatever the slider's state.
            RectTransform rect = (RectTransform)transform;
            float left = rect.position.x + rect.rect.xMin * rect.lossyScale.x;
            value = minValue + (maxValue - minValue) * (eventData.position.x - left) / (rect.rect.width * rect.lossyScale.x);
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}
