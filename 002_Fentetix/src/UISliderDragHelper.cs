/*
 * Forwards pointer press and release on this UI element to two UnityEvents assigned in the
 * inspector, one for each, and drops the pointer data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UISliderDragHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public UnityEvent OnPointerDownEvent;
    public UnityEvent OnPointerUpEvent;

    public void OnPointerUp(PointerEventData eventData)
    {
        OnPointerUpEvent.Invoke();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownEvent.Invoke();
    }
}
