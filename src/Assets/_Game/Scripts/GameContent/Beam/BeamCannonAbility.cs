/*
 * Fires a continuous beam from a Cannon. UseOnTarget checks the cannon and the range, stores the
 * target and starts the cannon shooting, but the beam is launched only when the cannon's onAttack
 * calls OnAnimationAttackEvent. Update stops the attack once the target is gone or out of range.
 * StopAttack halts the cannon and the beam and clears the target, and subclasses can hook
 * OnStartAttack and OnStopAttack.
 */
using UnityEngine;


namespace App {
	public class BeamCannonAbility : Ability {
		public Cannon cannon;
		public Beam beamPrefab;
		public Stat range = new Stat ( 5 );

		protected Target target;
		private Beam beam;

		//-------------------------------------------------
		protected void Start () {
			beam = GameObject.Instantiate( beamPrefab, cannon.output.position, Quaternion.identity );
			beam.transform.SetParent ( transform );
			cannon.onAttack.AddListener ( OnAnimationAttackEvent );
		}

		//--------------------------------------------
		override public float GetRange () {
			return range.value;
		}

		//-------------------------------------------------
		public override float GetSpeed () {
			return 1;
		}

		//-------------------------------------------------
		public override bool UseOnTarget ( Target target ) {
			// A different target stops the current beam first, even if the new target is then
			// rejected; a call with the same target leaves the beam running.
			if ( cannon.isShooting () ) {
				if ( this.target != target ) {
					StopAttack ();
				}
			}

			if ( !cannon.CanShoot( target ) ) {
				return false;
			}

			if ( !isInRange( target ) ) {
				return false;
			}

			this.target = target;
			cannon.Shoot ();

			return true;
		}

		//-------------------------------------------------
		void Update () {
			if ( cannon.isShooting() ) {
				if ( target == null || !isInRange( target ) ) {
					StopAttack ();
				}
			}
		}

		//-------------------------------------------------
		bool isInRange ( Target target ) {
			var dist = (target.position - transform.position).magnitude;
			// The range check is strict: a target exactly range.value away counts as out of range,
			// and Update then ends the attack.
			return dist < range.value;
		}

		//-------------------------------------------------
		public void OnAnimationAttackEvent () {
			StartAttack ();
		}

		//-------------------------------------------------
		void StopAttack () {
			cannon.StopShoot ();
			beam.Stop ();
			OnStopAttack ();
			target = null;
		}

		//-------------------------------------------------
		void StartAttack () {
			beam.LaunchAt ( target, cannon.output );
			OnStartAttack ();
		}

		//-------------------------------------------------
		virtual protected void OnStartAttack() {}

		//-------------------------------------------------
		virtual protected void OnStopAttack() {}

		//-------------------------------------------------
		void OnDrawGizmos () {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere ( transform.position, range.value );
		}
	}
}
