// Stand-in for the Unity engine's pointer event interfaces (UnityEngine.EventSystems), not the engine itself.
namespace UnityEngine.EventSystems
{
    /// <summary>Filled by whoever raises the event (the host's tap and drag).</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
