/*
 * Turns single-finger horizontal swipes into next or previous page moves on the hub snapper.
 * Swipes are ignored while the component is disabled, while the snapper's x direction is nonzero,
 * or while the scroll controller is in vertical mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;
using LorvaTor.UI;

namespace UI {
public class HubGestures : MonoBehaviour {
    public ScrollRectSnap snap;
    public ScrollRect scrollRect;
    public ScrollController scrollControl;

    void Start() {
        LeanTouch.OnFingerSwipe += OnSwipe;
    }

    void OnDestroy() {
        LeanTouch.OnFingerSwipe -= OnSwipe;
    }

    void OnSwipe(Lean.LeanFinger touch) {
        if ( touch.Index >= 1 ) return; // Don't use extra finger: its used by dragging
        if ( ! enabled ) return;
        if ( snap.direction.x != 0 ) return;
        if ( scrollControl.IsVertical() ) return; // Don't swipe when vertical

        // Mostly vertical swipes are discarded. A delta of (10, 50) is rejected because y is over
        // 40 and x is under 15, while (20, 50) passes. Any swipe with a vertical size over 100 is
        // rejected.
        if ( Mathf.Abs(touch.SwipeDelta.y) > 100 ||
            Mathf.Abs(touch.SwipeDelta.y) > 40 && Mathf.Abs(touch.SwipeDelta.x) < 15 ) return;

        // A leftward swipe (negative x) advances to the next page.
        if ( touch.SwipeDelta.x < 0 ) snap.Next();
        else snap.Previous();
    }
}}
