/*
 * Renders one labelled stat into a Text by filling the rich-text format with the title and number.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace UI
{
	public class LevelStat : MonoBehaviour
	{
		public Text title;
		public string format = "<color=#8cf239>{0}: </color><color=#ffffff>{1}</color>";
		
		private void Awake ()
		{
		}

		public void Set(string title, int stat)
		{
			this.title.text = string.Format (format, title, stat);
		}
	}
}
