/*
 * Sets the EventSystem drag threshold at Awake from screen DPI, clamped by minimum and maximum,
 * each of which is ignored when not positive.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
	[RequireComponent(typeof(EventSystem))]
	public class DragThresholdScaler: MonoBehaviour
	{
		public int minimum = 5;
		public int maximum = -1;

		private void Awake()
		{
			// For example 326 dpi gives 11; a dpi of 0 gives 0, which is raised to the default
			// minimum of 5.
			var threshold = Mathf.RoundToInt(Screen.dpi * 0.035f);

			if (minimum > 0 && threshold < minimum)
			{
				threshold = minimum;
			}

			if (maximum > 0 && threshold > maximum)
			{
				threshold = maximum;
			}

			GetComponent<EventSystem>().pixelDragThreshold = threshold;
		}
	}
}
