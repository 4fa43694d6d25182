using UnityEngine;
using UnityEngine.UI;
using Lean;

namespace UI {
// Sends a drag to the section's vertical scroll when it is mostly vertical; the pages stay horizontal
public class ScrollController : MonoBehaviour {
    [HideInInspector]
    public ScrollRect vertical;

    bool isVertical;

    void Update() {
        Vector2 drag = LeanTouch.DragDelta;
        isVertical = vertical != null && Mathf.Abs(drag.y) > Mathf.Abs(drag.x);
        if ( ! isVertical ) return;

        float height = vertical.content.rect.height;
        // Drag pixels divided by content height give the normalized step, clamped to 0..1. A zero
        // height is skipped so nothing divides by zero.
        if ( height > 0 ) vertical.verticalNormalizedPosition = Mathf.Clamp(vertical.verticalNormalizedPosition - drag.y / height, 0, 1);
    }

    public void SetHorizontal() {
        isVertical = false;
    }

    public bool IsVertical() {
        return isVertical;
    }
}}
