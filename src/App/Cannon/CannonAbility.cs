/*
 * Base for abilities that fire projectiles from a cannon. UseOnTarget stores the target and shoots
 * only when the cannon can shoot and the target is closer than range. When the cannon's attack
 * event fires, OnAttack stops the shot and launches a projectile from the output toward the stored
 * target. The subclass then handles the hit in OnProjectileExplode. Start subscribes to onAttack,
 * so cannon must be set by then.
 */
using UnityEngine;


namespace App {
	public abstract class CannonAbility : Ability {
		public Cannon cannon;
		public Projectile projectilePrefab;
		public Stat range = new Stat ( 5 );

		protected Target target;

		//-------------------------------------------------
		protected void Start () {
			cannon.onAttack.AddListener ( OnAttack );
		}

		//--------------------------------------------
		override public float GetRange () {
			return range.value;
		}

		//-------------------------------------------------
		public override float GetSpeed () {
			return cannon.speed.value;
		}

		//-------------------------------------------------
		public override bool UseOnTarget ( Target target ) {
			if ( !cannon.CanShoot( target ) ) {
				return false;
			}

			// Strictly inside range: with range 5, a target exactly 5 away is refused.
			if ( (target.position - transform.position).magnitude >= range.value ) {
				return false;
			}

			this.target = target;
			cannon.Shoot ();

			return true;
		}

		//-------------------------------------------------
		void OnAttack () {
			cannon.StopShoot ();
			if ( target == null ) {
				return;
			}

			var projectile = GameObject.Instantiate( projectilePrefab, cannon.output.position, Quaternion.identity );
			projectile.Launch ( this, target );
		}

		//-------------------------------------------------
		public abstract void OnProjectileExplode ( Projectile projectile );
	}
}
