/*
 * Lets a UI element show a localized tooltip when tapped, either by instantiating a prefab each
 * time or by reusing a linked tooltip instance. A static current reference lets a new replacing
 * tooltip fast-hide the one shown before. Hiding can come from a second toggle, a separate pointer
 * or drag listener, or an automatic delay that splits showTime between showing and hiding. Toggle
 * is reached from the area's own click handler only when no PointerListener is wired, so a click
 * is not handled twice.
 */
using LorvaTor;
using LorvaTor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using I2.Loc;

namespace UI
{
    public class TooltipArea : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        [ReadOnly]
        public bool isVisible;

        [Header("Events")]
        public TooltipAreaEvent onToggle = new TooltipAreaEvent();

        [System.Serializable]
        public class TooltipAreaEvent : UnityEvent<TooltipArea> { }

        [Header("Text")]
        public string description;
        public Tooltip.Direction direction;

        [Header("Components")]
        [Tooltip("Optional if tooltip instance is linked")]
        public Tooltip prefab;

        [Tooltip("Leave null and the tooltip will spawn in the same Transform as this object")]
        public RectTransform container;

        [Header("Optional")]
        [Tooltip("Optional if tooltip prefab is used")]
        public Tooltip tooltip;

        [Tooltip("Optional pointer listener")]
        public PointerListener pointerListener;

        [Tooltip("The Button that will hide the tooltip if clicked. Can be left null")]
        public PointerListener hidePointerListener;

        [Tooltip("The Object that will hide the tooltip if dragged. Can be left null")]
        public DragListener hideDragListener;

        [Tooltip("Tooltip will automatically hide after a delay, -1 for manually hidden tooltips")]
        public float showTime = -1f;

        [Tooltip("Will set the position of the tooltip?")]
        public bool setPosition = true;

        [Tooltip("Tooltip will replace other active tooltip")]
        public bool replace = true;

        public Vector2 anchorOffset = Vector2.zero;

        /// <summary>
        /// Shared across all areas; only areas with replace set it, and Hide clears it only if it
        /// still points to the area being hidden.
        /// </summary>
        public static TooltipArea current;

        /// <summary>
        /// True means each Show instantiates the prefab and the tooltip destroys itself on hide;
        /// Start clears it when a tooltip is linked.
        /// </summary>
        protected bool instanciate = true;

        protected Delay hideDelay;
        /// <summary>
        /// Hide duration for auto-hiding tooltips; -1 makes Hide use the tooltip's default time.
        /// </summary>
        protected float hideTime = -1;

        protected virtual void Start()
        {
            if (hidePointerListener != null) hidePointerListener.onPointerDown.AddListener(Hide);
            if (hideDragListener != null) hideDragListener.onBeginDrag.AddListener(Hide);
            // A linked instance is reused instead of cloning the prefab.
            if (tooltip != null) instanciate = false;
            if (pointerListener != null) pointerListener.onClick.AddListener(Toggle);
        }

        protected virtual void OnDestroy()
        {
            if (hidePointerListener != null) hidePointerListener.onPointerDown.RemoveListener(Hide);
            if (hideDragListener != null) hideDragListener.onBeginDrag.RemoveListener(Hide);
            if (pointerListener != null) pointerListener.onClick.RemoveListener(Toggle);
        }

        public void Toggle()
        {
            if (!enabled) return;
            if (isVisible)
            {
                // A manual hide during a pending auto-hide drops the shortened hide time so the
                // default animation runs.
                if (hideDelay != null) hideTime = -1;
                Hide(false);
            }
            else
            {
                // An empty description aborts the show, and onToggle is not invoked.
                if (description.IsNullOrEmpty())
                {
                    Debug.Log("No description in " + gameObject.name);
                    return;
                }

                Show();
            }

            onToggle.Invoke(this);
        }

        public void Show()
        {
            isVisible = true;

            if (replace)
            {
                // The previous tooltip is fast-hidden so two replacing tooltips are never on
                // screen together.
                if (current != null) current.Hide(true);
                current = this;
            }

            if (instanciate)
            {
                // Removes any leftover clone still hiding before a new one is created.
                if (tooltip != null) tooltip.FastHide();
                tooltip = Instantiate(prefab.gameObject).GetComponent<Tooltip>();
                // The third argument false keeps the prefab's local layout instead of its world
                // position.
                tooltip.transform.SetParent(container != null ? container : transform.parent, false);
            }
            
            tooltip.destroyOnHide = instanciate;
            if (this.setPosition) tooltip.SetPosition(transform.position, anchorOffset);
            tooltip.SetDescription(description);

            if (showTime > 0)
            {
                // showTime is split 70/30. For example, 2 seconds gives a 1.4 second show
                // animation, a hide scheduled after 1.4 seconds, and a 0.6 second hide.
                float showT = showTime * 0.7f;
                hideTime = showTime * 0.3f;
                tooltip.Show(direction, showT);
                hideDelay = Delay.DelayCallTo(OnHideDelay, showT, transform);
                return;
            }

            tooltip.Show(direction, 0.8f);
        }

        private void OnHideDelay()
        {
            // Cleared before Hide so Hide does not cancel the delay that is currently firing.
            hideDelay = null;
            Hide(false);
        }

        public void Hide(bool fastHide)
        {
            isVisible = false;

            if (hideDelay != null)
            {
                hideDelay.Cancel(false);
                hideDelay = null;
            }

            if (tooltip != null)
            {
                // A fast hide completes at once, so OnTooltipHidden is called here directly;
                // animated hides call it on completion.
                if (fastHide)
                {
                    tooltip.FastHide();
                    OnTooltipHidden();
                }
                else if (hideTime > 0)
                {
                    tooltip.Hide(OnTooltipHidden, hideTime);
                }
                else
                {
                    tooltip.Hide(OnTooltipHidden);
                }
            }

            if (current == this) current = null;
        }

        public void Hide()
        {
            Hide(false);
        }

        /// <summary>
        /// Lets listeners that pass PointerEventData bind to Hide.
        /// </summary>
        public void Hide(PointerEventData data)
        {
            Hide();
        }

        private void OnTooltipHidden()
        {
            // Drops the reference to an instantiated tooltip, which has destroyed itself; a linked
            // instance is kept.
            if (instanciate) tooltip = null;
        }

        /// <summary>
        /// Moves the toggle binding from any previous listener to one on the given graphic and
        /// returns it.
        /// </summary>
        public PointerListener SetPointerTo(Graphic target)
        {
            if (pointerListener != null) pointerListener.onClick.RemoveListener(Toggle);
            pointerListener = PointerListener.CheckIn(target);
            pointerListener.onClick.AddListener(Toggle);

            return pointerListener;
        }

        public virtual void OnPointerClick(PointerEventData e)
        {
            // With a PointerListener wired, that listener handles the toggle, so this click is
            // ignored.
            if (pointerListener != null) return;
            Toggle();
        }

        public void OnPointerDown(PointerEventData e)
        {
        }

    }
}
