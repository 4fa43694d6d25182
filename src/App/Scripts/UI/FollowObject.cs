/*
 * Each LateUpdate, places this UI element at the main camera's screen projection of target. With
 * limitToScreen, if the container plus its padding, scaled by the canvas scale factor, would cross
 * a screen edge, the element is pinned to that edge. The container is then pushed inward by half
 * its size plus the padding, in layout units, and the arrow turns to face the target. A parent
 * Canvas, found in Start, is required, and container and offsetPadding must be set when limiting.
 */
using LorvaTor;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class FollowObject : MonoBehaviour
  {
    [Header("Screen limiting")]
    [Tooltip("Limit the element position to screen borders")]
    public bool limitToScreen;
    [Tooltip("Container should have fixed size, centred anchor and PosX/PosY to zero to be centered. " +
    "It will offset around screen borders using relative layout units and rect size will determine offset size")]
    public RectTransform container;
    [Tooltip("Offset from screen borders in LAYOUT units")]
    public RectOffset offsetPadding;

    [Header("Arrow")]
    public RectTransform arrowContainer;
    public Image arrow;

    [Header("Runtime")]
    [ReadOnly]
    public Transform target;

    Vector3 targetPosition;
    Vector3 screenPosition;
    Vector3 containerScreenPosition;

    Canvas canvas;
    private float halfWidth;
    private float halfHeight;


    private void Start()
    {
      canvas = GetComponentInParent<Canvas>();
    }

    private void OnDestroy()
    {
      canvas = null;
    }

    private void LateUpdate()
    {
      UpdatePosition();
    }

    public void UpdatePosition()
    {
      if (target == null)
        return;

      targetPosition = Camera.main.WorldToScreenPoint(target.position);


      // Follow but limit to screen borders
      if (limitToScreen)
      {
        // Screen position works only when inside canvas render
        screenPosition = Camera.main.WorldToScreenPoint(target.position);

        // Find screen borders
        halfWidth = container.rect.width * 0.5f;
        halfHeight = container.rect.height * 0.5f;
        Vector2 finalOffset = new Vector2(halfWidth * canvas.scaleFactor, halfHeight * canvas.scaleFactor);
        Vector2 containerOffset = Vector3.zero;


        // Example: half width 50, left padding 10 and scale factor 2 treat the target as being at
        // the left edge once its screen x is 120 or less.
        if (screenPosition.x - finalOffset.x - offsetPadding.left * canvas.scaleFactor <= 0)
        {
          screenPosition.x = 0;
          containerOffset.x = halfWidth + (offsetPadding.left);
        } else if (screenPosition.x + finalOffset.x + offsetPadding.right * canvas.scaleFactor >= Screen.width)
        {
          screenPosition.x = Screen.width;
          containerOffset.x = -halfWidth - (offsetPadding.right);
        }

        if (screenPosition.y - finalOffset.y - offsetPadding.bottom * canvas.scaleFactor <= 0)
        {
          screenPosition.y = 0;
          containerOffset.y = halfHeight + (offsetPadding.bottom);
        } else if (screenPosition.y + finalOffset.y + offsetPadding.top * canvas.scaleFactor >= Screen.height)
        {
          screenPosition.y = Screen.height;
          containerOffset.y = -offsetPadding.top - halfHeight;
        }

        container.anchoredPosition = containerOffset;
        containerScreenPosition = container.ScreenPosition();
        // Any nonzero offset means the container was pushed away from the target, so the arrow is
        // shown.
        ShowArrow(containerOffset.magnitude != Vector3.zero.magnitude);
      }
      else
      {
        screenPosition = targetPosition;
      }

      transform.position = screenPosition;
    }

    /// <summary>
    /// Converts a padding in layout units to a fraction of the given screen size.
    /// </summary>
    private float PaddingViewportSize(float layoutPaddingSize, float screenSize)
    {
      return layoutPaddingSize * canvas.scaleFactor / screenSize;
    }

    public void ShowArrow(bool show)
    {
      if (arrow == null)
        return;
      if (!show)
      {
        arrow.gameObject.SetActive(false);
      } else
      {
        // The angle runs from the target's screen point to the container. Subtracting 90 degrees
        // lines the arrow container's local up axis with that direction.
        arrowContainer.transform.rotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * Mathf.Atan2(containerScreenPosition.y - targetPosition.y, containerScreenPosition.x - targetPosition.x) - 90f);
        arrow.gameObject.SetActive(true);
      }
    }
  }
}
