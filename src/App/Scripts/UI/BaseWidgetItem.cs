using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  // Base class for any component sharing widget asset classes
  public class BaseWidgetItem : MonoBehaviour
  {
    // optional visibility controller
    private LorvaTor.Visibility visibility;

    /// <summary>
    /// Needs Awake to have run first, because visibility is null before that.
    /// </summary>
    public virtual void SetVisibility(bool visible)
    {
      visibility.Set(visible);
    }

    protected virtual void Awake()
    {
      // Adds a Visibility when none exists, so subclasses can call SetVisibility without setting
      // one up.
      visibility = GetComponent<LorvaTor.Visibility>();
      if (visibility == null)
      {
        visibility = gameObject.AddComponent<LorvaTor.Visibility>();
      }
    }
  }
}
