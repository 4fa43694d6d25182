/*
 * Shows one stat as an icon, a localized title term and a formatted value; for a null stat it
 * hides all three children and touches nothing else, leaving a blank separator row.
 */
using App;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class StatsListItem : MonoBehaviour
  {
    public Localize title;
    public Text data;
    public Image icon;

    public void UpdateInfo(Stat stat)
    {
      if (stat == null)
      {
        icon.gameObject.SetActive(false);
        title.gameObject.SetActive(false);
        data.gameObject.SetActive(false);
        return;
      }
      else
      {
        icon.gameObject.SetActive(true);
        title.gameObject.SetActive(true);
        data.gameObject.SetActive(true);
      }
      icon.sprite = stat.type.icon;
      title.SetTerm(Localization.GetStat(stat));
      data.text = stat.type.Format(stat.value);
    }
  }
}
