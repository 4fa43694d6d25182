using UnityEngine;

namespace App {
	public class Store : MonoBehaviour {
		public enum Currency { hard, soft, money, offers, video }

		public enum Resource { hard, soft, money, pack }
	}
}
