using UnityEngine;

namespace UI 
{
	// Custom class that work same as a button (and it has a main button)
	public class CallToAction : MonoBehaviour 
	{
		public bool animateScale = true;

		/// <summary>
		/// Adds one SineFloater at Start when animateScale is set. Turning animateScale off later
		/// does not remove it.
		/// </summary>
		void Start ()
		{
			if (animateScale)
			{
				gameObject.AddComponent<SineFloater>();
			}
		}
	}
}
