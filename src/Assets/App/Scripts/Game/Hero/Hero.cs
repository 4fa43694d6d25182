/*
 * Runs a hero's fight around its post. Each frame it takes the TargetManager's target, ignores it
 * when that target is farther than guardRadius from the post, attacks when within the ability's
 * range, and otherwise walks toward the target or back to the post. Teleport moves the hero and
 * sets a new post.
 */
using LorvaTor;
using UnityEngine;

namespace App
{
	// Behaviour of a hero unit: guards its post, walks to the enemies it sees and fights them
	public class Hero : Unit<HeroType>
	{
		public Ability attack;
		public TargetManager targetManager;
		public Stat movementSpeed = new Stat(3);
		[Tooltip("How far from its post the hero goes after enemies")]
		public float guardRadius = 4;

		[ReadOnly]
		public Vector3 post;

		void Start()
		{
			post = transform.position;
		}

		void Update()
		{
			Target target = targetManager.GetTarget();
			// The guard test measures from the post, not from the hero, so a hero that has walked
			// out still drops targets beyond the radius.
			if (target != null && Vector3.Distance(target.transform.position, post) > guardRadius)
			{
				target = null;
			}

			if (target != null && Vector3.Distance(target.position, transform.position) < attack.GetRange())
			{
				attack.UseOnTarget(target);
				return;
			}

			WalkTo(target != null ? target.transform.position : post);
		}

		void WalkTo(Vector3 destination)
		{
			Vector3 toDestination = destination - transform.position;
			float step = movementSpeed.value * Time.deltaTime;
			// Snapping when the destination is within one step keeps the hero from overshooting.
			// At speed 3 and a 0.02 second frame the step is 0.06.
			if (toDestination.magnitude <= step)
			{
				transform.position = destination;
				return;
			}
			transform.rotation = Quaternion.LookRotation(toDestination);
			transform.position += toDestination * (step / toDestination.magnitude);
		}

		public void Teleport(Vector3 position)
		{
			transform.position = position;
			post = position;
		}
	}
}
