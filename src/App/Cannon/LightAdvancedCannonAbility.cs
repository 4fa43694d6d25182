using UnityEngine;
using UnityEngine.Events;

namespace App {
	// Advanced light cannon: reports how long each of its slows lasted
	public class LightAdvancedCannonAbility : MonoBehaviour {
		public class SlowEvent : UnityEvent<float> { }

		/// <summary>
		/// The event carries a float. It is static, so it fires for every instance.
		/// </summary>
		public static SlowEvent onSlowEnd = new SlowEvent ();
	}
}
