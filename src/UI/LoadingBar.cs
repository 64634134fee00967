using UnityEngine;

namespace UI
{
    /// <summary>
    /// Bar whose fill, scaled along x from its left edge, shows CurrentValue out of MaxValue.
    /// </summary>
    public class LoadingBar : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer fill;
        [SerializeField] private SpriteRenderer background;

        private float _maxValue = 1f;
        private float _currentValue;

        public float MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                Refresh();
            }
        }

        public float CurrentValue
        {
            get => _currentValue;
            set
            {
                _currentValue = value;
                Refresh();
            }
        }

        public void Init()
        {
            CurrentValue = 0f;
        }

        public void SetColor(LoadingBarColorScheme scheme)
        {
            fill.color = scheme.PrimaryColor;
            background.color = scheme.BackgroundColor;
        }

        private void Refresh()
        {
            // Untimed cards report a maximum of 0 and show an empty bar.
            float fraction = _maxValue > 0f ? Mathf.Clamp01(_currentValue / _maxValue) : 0f;
            fill.transform.localScale = new Vector3(fraction, 1f, 1f);
        }
    }
}
