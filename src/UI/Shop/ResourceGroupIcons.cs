using UnityEngine;
using UnityEngine.UI;

using App;

namespace UI {
	public class ResourceGroupIcons : MonoBehaviour {

		[Header("Icons")]
		public ResourceIcons icons;
		public int amountPerIcon = 100;

		// Show the resource icon, one more per amountPerIcon
		public void Set(Store.Resource resource, int amount) {
			UpdateImage(icons.GetIcon(resource));

			// 250 at 100 per icon shows 3 icons; zero or negative amounts still show one, and
			// never more icons than children.
			int count = Mathf.Clamp(Mathf.CeilToInt((float)amount / amountPerIcon), 1, transform.childCount);

			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(i < count);

			gameObject.SetActive(true);
		}

		// Set the same sprite on every icon of the group
		public void UpdateImage(Sprite sprite) {
			foreach (Transform child in transform) {
				Image image = child.GetComponent<Image>();
				if (image != null)
					image.sprite = sprite;
			}
		}
	}
}
