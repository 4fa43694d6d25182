/*
 * Each LateUpdate turns follower toward a Target's aim point or a fixed position, easing by a
 * Slerp step scaled by speed; SetTargetPosition clears the target so the position wins.
 */
using UnityEngine;
using DG.Tweening;

namespace App
{
	// Rotate a transform towards a Target
	public class TargetFollower : MonoBehaviour
	{
		public Transform follower;

		[HideInInspector]
		public Target target;

		[HideInInspector]
		public Vector3 targetPosition;

		public Stat speed = new Stat(5);

		public bool rotateX = true;
		public bool rotateY = true;
		public bool rotateZ = true;

		private Quaternion targetRotation;

		void LateUpdate ()
		{
			// Nothing to point at ; 
			if (follower == null) 
			{
				return;
			}

			// No target
			if (target == null && targetPosition == Vector3.zero)
			{
				// Default State 
				targetRotation = follower.rotation;
				targetRotation.x = 0;
				targetRotation.z = 0;
			}
			else
			{
				Vector3 position = target != null ? target.position : targetPosition;

				targetRotation = position != follower.position ? Quaternion.LookRotation(position - follower.position) : follower.rotation;


				if (!rotateX)
				{
					targetRotation.x = 0f;
				}
				if (!rotateY)
				{
					targetRotation.y = 0f;
				}
				if (!rotateZ)
				{
					targetRotation.z = 0f;
				}
			}

			// With speed 5 and 0.02 s frames, each frame covers a tenth of the remaining angle.
			follower.rotation = Quaternion.Slerp(follower.rotation, targetRotation, Time.deltaTime * speed.value);
		}
		
		public void SetTarget(Target target)
		{
			this.target = target;
		}

		public void SetTargetPosition(Vector3 targetPosition)
		{
			this.target = null;
			this.targetPosition = targetPosition;
		}
	}
}
