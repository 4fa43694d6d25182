/*
 * A Button that drops click, down, enter, exit and up callbacks for any pointer whose id is
 * greater than ignorePointersAbove, so only lower ids reach the base Button behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AdvancedButton : Button
{
  /// <summary>
  /// This is an inclusive upper bound on accepted pointer ids. Unity gives mouse buttons negative
  /// ids and touches ids from 0 up, so the default 0 accepts the mouse and the first touch.
  /// </summary>
  public int ignorePointersAbove;

  public override void OnPointerClick(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnPointerClick(eventData);
  }

  public override void OnPointerDown(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnPointerDown(eventData);
  }

  public override void OnPointerEnter(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnPointerEnter(eventData);
  }

  public override void OnPointerExit(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnPointerExit(eventData);
  }

  public override void OnPointerUp(PointerEventData eventData)
  {
    if (eventData.pointerId > ignorePointersAbove)
    {
      return;
    }

    base.OnPointerUp(eventData);
  }
}
