/*
 * Base ability component whose virtual Use, UseOnTarget and UseAt all return false and whose
 * GetSpeed and GetRange both return 1 unless a subclass overrides them.
 */
using UnityEngine;


namespace App {
	public class Ability : MonoBehaviour {
		//--------------------------------------------
		public virtual bool Use () {
			return false;
		}

		//--------------------------------------------
		public virtual bool UseOnTarget ( Target target ) {
			return false;
		}

		//--------------------------------------------
		public virtual bool UseAt ( Vector3 point ) {
			return false;
		}

		//--------------------------------------------
		public virtual float GetSpeed () {
			return 1;
		}

		//--------------------------------------------
		public virtual float GetRange () {
			return 1;
		}
	}
}
