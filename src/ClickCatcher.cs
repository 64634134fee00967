/*
 * Forwards each pointer click on this object to the OnClick UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClickCatcher : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnClick;
 
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick.Invoke();
    }
}
