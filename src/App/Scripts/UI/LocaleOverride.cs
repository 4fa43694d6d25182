/*
 * On Awake, also in edit mode, sets the term in locale on a Localize component, taken from this
 * object when none is assigned; an empty locale or an equal term leaves it unchanged.
 */
using I2.Loc;
using UnityEngine;

namespace UI
{
  [ExecuteInEditMode]
  public class LocaleOverride : MonoBehaviour
  {
    public string locale;
    public Localize target;

    private void Awake()
    {
      if (target == null)
      {
        target = GetComponent<Localize>();
      }
      UpdateContent();
    }

    private void Update()
    {

    }

    protected virtual void UpdateContent()
    {
      if (target == null)
        return;
      if (!string.IsNullOrEmpty(locale))
      {
        if (target.Term != locale)
        {
          target.SetTerm(locale);
        }
      }
    }
  }
}
