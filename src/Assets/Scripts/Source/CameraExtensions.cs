/*
 * Projects world points into viewport space, where the visible area spans 0 to 1, and tests them
 * against its edges.
 */
using UnityEngine;

namespace LorvaTor
{
	public static class CameraExtensions
	{
		public static bool IsOnViewport( this Camera camera, Vector3 worldPosition )
		{
			var viewportPos = camera.WorldToViewportPoint( worldPosition );
			// Bounds are inclusive, so a point exactly on an edge counts as visible.
			if( viewportPos.x < 0F )
				return false;

			if( viewportPos.x > 1F )
				return false;

			if( viewportPos.y < 0F )
				return false;

			if( viewportPos.y > 1F )
				return false;

			return true;
		}

		// Padding in viewport coords
		public static bool IsNearEdges( this Camera camera, Vector3 worldPosition, Vector2 padding )
		{
			var viewportPos = camera.WorldToViewportPoint( worldPosition );
			if( viewportPos.x < padding.x )
				return true;

			// With padding.x 0.1, a viewport x of 0.95 returns true because it exceeds 0.9.
			if( viewportPos.x > 1F - padding.x )
				return true;

			if( viewportPos.y < padding.y )
				return true;

			if( viewportPos.y > 1F - padding.y )
				return true;

			return false;
		}
	}
}
