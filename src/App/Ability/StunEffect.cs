/*
 * Stuns an object for a set time. Apply finds or adds one StunEffect on the target and calls
 * Refresh, which sets the Enemy animator's stun flag, disables the LaneFollower and may attach a
 * visual effect. Update counts duration down, and LateUpdate calls Destroy once it reaches zero;
 * Destroy reverses both changes and removes the effect and this component. Reapplying to a stunned
 * target reuses the same component, so the new duration replaces the remaining time rather than
 * adding to it.
 */
using UnityEngine;

namespace App {
	public class StunEffect : MonoBehaviour {
		private Transform source;
		private Transform vfx;
		private LaneFollower laneFollower;
		private int PARAM_STUN = Animator.StringToHash ( "stun" );
		public float duration = 1f;

		//---------------------------------------------------------------------
		public void Refresh ( LaneFollower laneFollower, float duration, Transform source, Transform vfxPrefab = null ) {
			this.laneFollower = laneFollower;
			this.duration = duration;
			this.source = source;

			SetStunAnimation ( true );

			EnableLaneFollower ( false );

			// The vfx == null check stops a repeated Refresh from spawning a second effect, so the
			// first effect stays until Destroy.
			if ( vfxPrefab != null && vfx == null ) {
				vfx = Instantiate( vfxPrefab, GetComponent <Target> ().position, Quaternion.identity );
				vfx.parent = transform;
			}
		}

		//---------------------------------------------------------------------
		void Update () {
			duration -= Time.deltaTime;
		}

		//---------------------------------------------------------------------
		void LateUpdate () {
			if ( duration <= 0 ) {
				Destroy();
			}
		}

		//---------------------------------------------------------------------
		void SetStunAnimation ( bool value ) {
			var enemy = GetComponent <Enemy> ();
			enemy.animator.SetBool ( PARAM_STUN, value );
		}

		//---------------------------------------------------------------------
		void EnableLaneFollower ( bool value ) {
			laneFollower.enabled = value;
		}

		//---------------------------------------------------------------------
		public void Destroy () {
			SetStunAnimation ( false );

			EnableLaneFollower ( true );

			if ( vfx != null ) {
				GameObject.Destroy ( vfx.gameObject );
			}

			UnityEngine.Object.Destroy ( this );
		}

		//---------------------------------------------------------------------
		public static bool Apply ( Component target, float duration, Transform source, Transform vfxPrefab = null ) {
			if ( target == null ) {
				return false;
			}

			var laneFollower = target.GetComponent <LaneFollower>();
			if ( laneFollower == null ) {
				return false;
			}

			var effect = target.GetComponent <StunEffect> ();
			if ( effect == null ) {
				effect = target.gameObject.AddComponent <StunEffect>();
			}
			effect.Refresh( laneFollower, duration, source, vfxPrefab );

			return true;
		}
	}
}
