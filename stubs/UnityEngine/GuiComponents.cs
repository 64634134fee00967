// Stand-in for the Unity engine's uGUI layout and canvas types (UnityEngine, UnityEngine.UI), not the engine itself.
namespace UnityEngine
{
    /// <summary>
    /// anchoredPosition is the local position's x and y: the anchors are taken to sit at the
    /// parent's pivot. The rect is sizeDelta placed around the pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>The lower left corner relative to the anchors; setting it keeps the upper right corner.</summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += new Vector2(offset.x * (1f - pivot.x), offset.y * (1f - pivot.y));
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>For a screen space overlay canvas, where world units are screen pixels.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 local = Quaternion.Inverse(rect.rotation) * ((Vector3)screenPoint - rect.position);
            Vector3 scale = rect.lossyScale;
            return rect.rect.Contains(new Vector2(local.x / scale.x, local.y / scale.y));
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
