/*
 * Relays EventSystem pointer-down and drag events to two public UnityEvents and drops the event
 * data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragListener : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public UnityEvent OnMouseDownEvent = new UnityEvent();
    public UnityEvent OnDragEvent = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        OnMouseDownEvent.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        OnDragEvent.Invoke();
    }
}
