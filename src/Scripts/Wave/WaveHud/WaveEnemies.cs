/*
 * Shows one icon per enemy type of a wave by cloning a hidden template under this object, removing
 * the previous icons first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	public class WaveEnemies : MonoBehaviour
	{
		public RectTransform template;
		readonly List<Image> icons = new List<Image>();

		void Start()
		{
			template.gameObject.SetActive(false);
		}

		public void Init(WaveInput input)
		{
			Clear();

			RectTransform rt;
			Image icon;

			foreach (var enemyType in input.enemyTypes)
			{
				rt = Instantiate(template.gameObject).GetComponent<RectTransform>();
				rt.transform.SetParent(transform, false);
				rt.gameObject.SetActive(true);

				icon = rt.GetComponentInChildren<Image>();
				icon.sprite = enemyType.icon;
				icons.Add(icon);
			}
		}

		public void Clear()
		{
			foreach (var icon in icons)
			{
				// Destroys the Image's parent, which is expected to be the cloned template root
				// that holds it.
				Destroy(icon.transform.parent.gameObject);
			}
			icons.Clear();
		}
	}
}
