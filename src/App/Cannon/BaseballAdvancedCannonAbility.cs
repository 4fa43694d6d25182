using UnityEngine;
using UnityEngine.Events;

namespace App {
	// Advanced baseball cannon: reports the candies it creates
	public class BaseballAdvancedCannonAbility : MonoBehaviour {
		/// <summary>
		/// The event carries an int. It is static, so listeners hear every instance.
		/// </summary>
		public class CandyEvent : UnityEvent<int> { }

		public static CandyEvent onCandyCreated = new CandyEvent ();
	}
}
