/*
 * Holds the target and source transform for a beam. LaunchAt sets both, using the beam's own
 * transform when no source is given, and Stop clears only the target.
 */
using UnityEngine;


namespace App {
	[ExecuteInEditMode]
	public class Beam : MonoBehaviour {
		public Target target;
		public Transform source;

		//-------------------------------------------------
		void Start () {
			source = transform;
		}

		//-------------------------------------------------
		virtual public void LaunchAt ( Target target, Transform source = null ) {
			this.target = target;
			this.source = source ?? transform;
		}

		//-------------------------------------------------
		virtual public void Stop () {
			target = null;
		}
	}
}
