/*
 * Spawns a Tooltip from a prefab and keeps at most one live instance per area. Show replaces any
 * current tooltip, Hide drops the reference, and Toggle chooses between them by whether one is
 * held.
 */
using UnityEngine;

namespace UI
{
    public class HelpArea: MonoBehaviour
    {
        [Header("Display")]
        [Tooltip("Leave null and the tooltip will spawn in the same Transform as this object")]
        public RectTransform container;

        [Header("Text")]
        public string title;
        public string description;

        [Header("GameObject")]
        public Tooltip prefab;

        public Tooltip.Direction direction;

        private Tooltip tooltip;

        [Tooltip("Will set the position of the tooltip?")]
        public bool setPosition = true;
        /// <summary>
        /// Passed together with this object's world position to Tooltip.SetPosition, and only when
        /// setPosition is true.
        /// </summary>
        public Vector2 anchorOffset = Vector2.zero;

        public void Toggle()
        {
            if (tooltip != null)
            {
                Hide(false);
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            if (tooltip != null)
            {
                Hide(false);
            }

            tooltip = Instantiate(prefab.gameObject).GetComponent<Tooltip>();

            // With no container set, the tooltip is parented to this object's parent, not to this
            // object.
            tooltip.transform.SetParent(container != null ? container : transform.parent, false);

            if (setPosition)
            {
                tooltip.SetPosition(transform.position, anchorOffset);
            }
            
            tooltip.SetDescription(description);
            tooltip.SetTitle(title);
            tooltip.Show(direction);
        }

        public void Hide(bool fastHide = false)
        {
            if (tooltip != null)
            {
                if (fastHide)
                {
                    tooltip.FastHide();
                }
                else
                {
                    tooltip.Hide();
                }
            }

            // Cleared even when nothing was held, since a non-null tooltip is what Toggle reads as
            // shown.
            tooltip = null;
        }
    }
}
