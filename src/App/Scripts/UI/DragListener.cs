/*
 * Passes the start of a drag on its object to onBeginDrag, using PointerListener's event type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
  public class DragListener : MonoBehaviour, IBeginDragHandler
  {
    public PointerListener.PointerEvent onBeginDrag = new PointerListener.PointerEvent();

    public void OnBeginDrag(PointerEventData eventData)
    {
      onBeginDrag.Invoke(eventData);
    }
  }
}
