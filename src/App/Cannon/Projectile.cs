/*
 * Moves toward its target at speed units per second, following the target while it exists and
 * otherwise its last known position. Once the target is within one frame's step, it snaps there,
 * reports to its ability and destroys itself.
 */
using LorvaTor;
using UnityEngine;


namespace App {
	public class Projectile : MonoBehaviour {
		public float speed = 15;

		[ReadOnly]
		public Target target;

		private CannonAbility ability;
		private Vector3 destination;

		//-------------------------------------------------
		public void Launch ( CannonAbility ability, Target target ) {
			this.ability = ability;
			this.target = target;
			destination = target.position;
		}

		//-------------------------------------------------
		void Update () {
			if ( target != null ) {
				destination = target.position;
			}

			var toDestination = destination - transform.position;
			var step = speed * Time.deltaTime;
			// Moving by a full step would overshoot, so arrival is handled by snapping below.
			if ( toDestination.magnitude > step ) {
				transform.position += toDestination * (step / toDestination.magnitude);
				return;
			}

			transform.position = destination;
			if ( ability != null ) {
				ability.OnProjectileExplode ( this );
			}
			Destroy ( gameObject );
		}
	}
}
