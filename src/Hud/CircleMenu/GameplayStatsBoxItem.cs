/*
 * Displays one stat row with a localized title, icon and formatted value, plus a '+diff' preview
 * that AddPreview reveals against the value stored by the last UpdateInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using App;

namespace UI
{
	public class GameplayStatsBoxItem : MonoBehaviour
	{
		public Localize title;

		public Image icon;
		public Text text;
		public Text previewText;
		public TooltipArea tooltip;

		Stat stat;
		float lastValue;

		void Start()
		{
		}

		public void UpdateInfo(Stat stat, bool isPreview = false)
		{
			this.stat = stat;
			var titleValue = Localization.GetStat(stat);
			this.title.SetTerm(titleValue);

			if (tooltip != null)
			{
				// The tooltip key is the stat's title term with a '_desc' suffix.
				tooltip.description = titleValue + "_desc";
			}

			icon.sprite = stat.type.icon;
			lastValue = stat.value;
			var formattedValue = stat.type.Format(stat.type.GetDisplayValue(stat.value), 20f);

			if (isPreview)
			{
				text.text = "<color=#8cf239> " + formattedValue + "</color>";
			}
			else
			{
				text.text = formattedValue;
			}
			previewText.GetComponent<CanvasGroup>().alpha = 0;
		}

		public float AddPreview(float preview)
		{
			// Example: a last value of 10 and a preview of 15 show '+' with the display form of 5
			// and return 5; no increase returns 0 and leaves the preview hidden.
			var diff = preview - lastValue;
			if (diff <= 0)
			{
				return 0;
			}

			previewText.GetComponent<CanvasGroup>().alpha = 1;

			previewText.text = "+" + stat.type.GetDisplayValue(diff);

			return diff;
		}
	}
}
