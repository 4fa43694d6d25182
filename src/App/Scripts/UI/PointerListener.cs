/*
 * Turns clicks and pointer presses on a UI object into UnityEvents that code can subscribe to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
  public class PointerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
  {
    public class PointerEvent : UnityEvent<PointerEventData> { }

    public UnityEvent onClick = new UnityEvent();
    public PointerEvent onPointerDown = new PointerEvent();

    /// <summary>
    /// Reuses a listener the graphic already has, so repeated calls never add a second one.
    /// </summary>
    public static PointerListener CheckIn(Graphic target)
    {
      var listener = target.GetComponent<PointerListener>();
      if (listener == null)
      {
        listener = target.gameObject.AddComponent<PointerListener>();
      }
      return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      onClick.Invoke();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      onPointerDown.Invoke(eventData);
    }
  }
}
