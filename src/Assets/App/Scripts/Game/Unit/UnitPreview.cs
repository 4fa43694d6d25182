using UnityEngine;

namespace App
{
	// Shows a unit as a ghost while it is only a preview
	public static class UnitPreview
	{
		public static Color previewColor = new Color(1, 1, 1, 0.5f);

		public static void CheckIn(Transform unit, bool isPreview)
		{
			foreach (Renderer renderer in unit.gameObject.GetComponentsInChildren<Renderer>())
			{
				renderer.material.SetColor("_Color", isPreview ? previewColor : Color.white);
			}
		}
	}
}
