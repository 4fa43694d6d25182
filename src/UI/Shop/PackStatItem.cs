/*
 * Fills one pack stat row: Init picks the icon and localized title for the stat type, puts the
 * amount or range in front of the title text, and activates the row.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

namespace UI {
	public class PackStatItem : MonoBehaviour {
	
		public enum Type {
			Towers,
			Heroes,
			Soft,
			Hard
		}

		[Header("Layout")]
		public Image icon;
		public Localize title;

		[Header("Layout")]
		public Sprite heroesIcon;
		public Sprite towersIcon;
		public Sprite hardIcon;
		public Sprite softIcon;

		public void Init(Type type, int min, int max){
			switch (type){
				case Type.Hard: 
					icon.sprite = hardIcon; 
					title.SetTerm("store_currency_hard");
					break;
				case Type.Soft: 
					icon.sprite = softIcon; 
					title.SetTerm("store_currency_soft");
					break;
				case Type.Heroes: 
					icon.sprite = heroesIcon; 
					title.SetTerm("cards_heroes");
					break;
				case Type.Towers: 
					icon.sprite = towersIcon; 
					title.SetTerm("cards_towers");
					break;
				default: break;
			}
		
			// Equal bounds show a single number and unequal bounds a range; min 2 and max 5
			// prepend "2-5  " to the title.
			if (min == max)
				AddToTerm(min + "  ");
			else
				AddToTerm(min + "-" + max + "  ");

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Prepends to the Text's current content; without a Text component nothing changes.
		/// </summary>
		public void AddToTerm(string text){
			Text normalText = title.GetComponent<Text>();

			// If no text component return
			if (normalText == null)
				return;

			normalText.text = text + normalText.text;
		}

	}
}
