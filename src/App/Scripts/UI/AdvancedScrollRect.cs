/*
 * A ScrollRect that ignores begin-drag, drag and end-drag events from pointers with ids above
 * ignorePointersAbove, using the same rule as AdvancedButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AdvancedScrollRect : ScrollRect
{
  /// <summary>
  /// Ids equal to this value still scroll. All three handlers check it, so a filtered pointer never
  /// starts, moves or ends a drag.
  /// </summary>
  public int ignorePointersAbove;

  public override void OnBeginDrag(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnBeginDrag(eventData);
  }

  public override void OnDrag(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnDrag(eventData);
  }

  public override void OnEndDrag(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnEndDrag(eventData);
  }
}
