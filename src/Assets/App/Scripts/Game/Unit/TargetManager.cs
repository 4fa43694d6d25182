using System;
using System.Collections.Generic;
using UnityEngine;
namespace App
{
	// Manage a list of Target detected by its SphereCollider
	[ExecuteInEditMode]
	public class TargetManager : MonoBehaviour
	{
		/// <summary>
		/// Update copies radius into this collider every frame, in edit mode as well, so edits made
		/// directly to the collider radius are overwritten.
		/// </summary>
		public SphereCollider rangeCollider;

		public TargetManagerMode mode;
	
		public float radius = 5;

		private List<Target> targets = new List<Target>();

		private Comparison<Target> sortMethod;

		void Start ()
		{
			// mode is read only here; changing it later has no effect. A mode without a case
			// leaves sortMethod null, and targets stay in entry order.
			switch(mode)
			{
				case TargetManagerMode.DistanceToEnd:
				{
					sortMethod = SortTargetsByDistanceToEnd;
				}
				break;
				case TargetManagerMode.MaximumSpeed:
				{
					sortMethod = SortTargetsByMaximumSpeed;
				}
				break;
				case TargetManagerMode.MinimumSpeed:
				{
					sortMethod = SortTargetsByMinimumSpeed;
				}
				break;
				case TargetManagerMode.MinimumHealth:
				{
					sortMethod = SortTargetsByMinimumHealth;
				}
				break;
				case TargetManagerMode.MaximumHealth:
				{
					sortMethod = SortTargetsByMaximumHealth;
				}
				break;
				case TargetManagerMode.MaximumHealthNoSwitch:
				{
					sortMethod = SortTargetsByMaximumHealthNoSwitch;
				}
				break;
			}
		}

		void OnTriggerEnter(Collider collider)
		{
			Target target = collider.GetComponent<Target>();
			if (target != null)
			{
				targets.Add(target);
				SortTargets();
			}
		}

		void OnTriggerExit(Collider collider)
		{
			Target target = collider.GetComponent<Target>();
			// A collider without a Target, or one not in the list, is ignored.
			targets.Remove(target);
		}

		void Update ()
		{
			// Update Collider size
			if (rangeCollider != null)
			{
				rangeCollider.radius = radius;
			}
		}

		/// <summary>
		/// Sorted every frame because health, speed and distance change while targets stay in
		/// range.
		/// </summary>
		void LateUpdate ()
		{
			// Sort the targets
			SortTargets();
		}

		public Target GetTarget ()
		{
			// No target already detected
			if (targets.Count == 0 )
			{
				return null;
			}
			
			// Find the most prior target in the list
			Target target = null;
			// Takes the first targetable entry in sorted order. If none is targetable, the last
			// entry remains and null is returned below.
			for (int i = 0; i < targets.Count; i++)
			{
				target = targets[i];

				// Use Target.targetable to choose or not to choose this target
				// If not the target is avoided and we keep searching
				if (target.targetable)
				{
					break;
				}
			}

			// Unreferenced Component
			if (target == null)
			{
				// Unity's == reports destroyed components as null. The entry is dropped and the
				// search repeats on the shorter list.
				targets.Remove(target);
				target = GetTarget();
				return target;
			}

			// Return Target
			return target.targetable ? target : null;
		}

		// Sorting methods -------------------------------
		// Sort methods needs results to be : 
		// -1 : index a < index b 
		// 1  : index b > index a  
		// we want to bring prior targets on top of the list 

		private void SortTargets ()
		{
			if (sortMethod != null)
			{
				// List.Sort is unstable, so entries the comparer calls equal may swap between
				// frames.
				targets.Sort(sortMethod);
			}
		}

		/// <summary>
		/// In every mode, null or destroyed targets sort first so GetTarget meets and drops them
		/// early. Here the lowest distanceToEnd comes first.
		/// </summary>
		public int SortTargetsByDistanceToEnd(Target t1, Target t2)
		{
			if (t1 == null) 
			{
				return t2 == null ? 0 : -1;
			}
			if (t2 == null)
			{
				return 1;
			}			

			return t1.laneFollower.distanceToEnd.CompareTo(t2.laneFollower.distanceToEnd);
		}

		/// <summary>
		/// Lowest current health comes first; ties go to the target nearer the end.
		/// </summary>
		public int SortTargetsByMinimumHealth(Target t1, Target t2)
		{
			if (t1 == null) 
			{
				return t2 == null ? 0 : -1;
			}
			if (t2 == null)
			{
				return 1;
			}			

			// Get Health
			float healthT1 = t1.health.health.value;
			float healthT2 = t2.health.health.value;

			// Compare
			if (healthT1 < healthT2)
			{
				return -1;
			}
			else if (healthT1 > healthT2)
			{
				return 1;
			}
			// Same Health 
			else
			{
				// Compare by distance to finish
				return t1.laneFollower.distanceToEnd.CompareTo(t2.laneFollower.distanceToEnd);
			}
		}


		/// <summary>
		/// Highest maximum health comes first; ties go by distanceToEnd.
		/// </summary>
		public int SortTargetsByMaximumHealth(Target t1, Target t2)
		{
			if (t1 == null) 
			{
				return t2 == null ? 0 : -1;
			}
			if (t2 == null)
			{
				return 1;
			}			

			// Get Health
			float healthT1 = t1.health.maximum;
			float healthT2 = t2.health.maximum;

			// Compare
			if (healthT1 < healthT2)
			{
				return 1;
			}
			else if (healthT1 > healthT2)
			{
				return -1;
			}
			// Same Health 
			else
			{
				// Compare by distance to finish
				return t1.laneFollower.distanceToEnd.CompareTo(t2.laneFollower.distanceToEnd);
			}
		}


		/// <summary>
		/// Ties are broken by the higher instance ID instead of distance, so among equal maximum
		/// health the order stays fixed as targets move.
		/// </summary>
		public int SortTargetsByMaximumHealthNoSwitch(Target t1, Target t2)
		{
			if (t1 == null) 
			{
				return t2 == null ? 0 : -1;
			}
			if (t2 == null)
			{
				return 1;
			}			

			// Get Health
			float healthT1 = t1.health.maximum;
			float healthT2 = t2.health.maximum;

			// Compare
			if (healthT1 < healthT2)
			{
				return 1;
			}
			else if (healthT1 > healthT2)
			{
				return -1;
			}
			// Same Health 
			else
			{
				if (t1.GetInstanceID() > t2.GetInstanceID()) 
				{
					return -1;
				}
				else
				{
					return t1 == t2 ? 0 : 1;
				}
			}
		}

		/// <summary>
		/// Fastest movementSpeed comes first; ties go by distanceToEnd.
		/// </summary>
		public int SortTargetsByMaximumSpeed(Target t1, Target t2)
		{
			if (t1 == null) 
			{
				return t2 == null ? 0 : -1;
			}
			if (t2 == null)
			{
				return 1;
			}			

			// Get Speed
			float speedT1 = t1.laneFollower.movementSpeed.value;
			float speedT2 = t2.laneFollower.movementSpeed.value;

			// Compare
			if (speedT1 < speedT2)
			{
				return 1;
			}
			else if (speedT1 > speedT2)
			{
				return -1;
			}
			// Same Speed 
			else
			{
				// Compare by distance to finish
				return t1.laneFollower.distanceToEnd.CompareTo(t2.laneFollower.distanceToEnd);
			}
		}

		/// <summary>
		/// Slowest movementSpeed comes first; ties go by distanceToEnd.
		/// </summary>
		public int SortTargetsByMinimumSpeed(Target t1, Target t2)
		{
			if (t1 == null) 
			{
				return t2 == null ? 0 : -1;
			}
			if (t2 == null)
			{
				return 1;
			}			

			// Get Speed
			float speedT1 = t1.laneFollower.movementSpeed.value;
			float speedT2 = t2.laneFollower.movementSpeed.value;

			// Compare
			if (speedT1 < speedT2)
			{
				return -1;
			}
			else if (speedT1 > speedT2)
			{
				return 1;
			}
			// Same Speed 
			else
			{
				// Compare by distance to finish
				return t1.laneFollower.distanceToEnd.CompareTo(t2.laneFollower.distanceToEnd);
			}
		}
	}
}
