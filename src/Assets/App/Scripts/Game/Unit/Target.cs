/*
 * Publishes each frame an aim point for this unit: its position plus offset, lifted by half the
 * height of a child skinned mesh's bounds when one exists; Start also caches Health and
 * LaneFollower.
 */
using UnityEngine;

namespace App
{
	public class Target : MonoBehaviour
	{
		public Vector3 offset = new Vector3();

		[LorvaTor.ReadOnly]
		public Vector3 position;

		[HideInInspector]
		public Health health;

		[HideInInspector]
		public LaneFollower laneFollower;

		public bool targetable = true;
		
		private Vector3 internalOffset;

		void Start ()
		{
			health = GetComponent<Health>();
			laneFollower = GetComponent<LaneFollower>();
			internalOffset = offset;

			// Skinned Mesh Renderer
			Renderer mesh = GetComponentInChildren<SkinnedMeshRenderer>();
			if (mesh != null)
			{
				internalOffset.y += mesh.bounds.extents.y;
			}
			
		}

		void Update ()
		{
			position = transform.position + internalOffset;
		}


	}
}
