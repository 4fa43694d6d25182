/*
 * Times a cannon's shots with two timers that Update advances by frame time. Shoot sets shooting,
 * starts the attack timer, which invokes onAttack after attackDelay, and starts the reload timer
 * for 1/speed seconds: speed 2 means 0.5 s. CanShoot refuses a missing or untargetable target, and
 * refuses while shooting or reloading. StopShoot clears shooting and stops the attack timer.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;


namespace App {
	public class Cannon : MonoBehaviour {
		public Transform output;
		[Tooltip ( "Shots per second" )]
		public Stat speed = new Stat ( 1 );
		[Tooltip ( "Time from a shot to its attack event" )]
		public float attackDelay = 0.2f;
		public UnityEvent onAttack = new UnityEvent ();

		[ReadOnly]
		public bool shooting;

		private Timer attackTimer;
		private Timer reloadTimer;

		//-------------------------------------------------
		void Awake () {
			attackTimer = new Timer ( attackDelay, onAttack.Invoke );
			reloadTimer = new Timer ();
		}

		//-------------------------------------------------
		void Update () {
			attackTimer.Update ( Time.deltaTime );
			reloadTimer.Update ( Time.deltaTime );
		}

		//-------------------------------------------------
		public bool isShooting () {
			return shooting;
		}

		//-------------------------------------------------
		public bool CanShoot ( Target target ) {
			return target != null && target.targetable && !shooting && !reloadTimer.isRunning ();
		}

		//-------------------------------------------------
		public void Shoot () {
			shooting = true;
			attackTimer.duration = attackDelay;
			attackTimer.Start ();
			reloadTimer.duration = 1 / speed.value;
			reloadTimer.Start ();
		}

		//-------------------------------------------------
		public void StopShoot () {
			shooting = false;
			attackTimer.Stop ();
		}
	}
}
