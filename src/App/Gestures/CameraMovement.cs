/*
 * Keeps the camera inside a level's box collider while it eases toward a target position. Awake
 * reads the box edges, measures how far the view reaches on the ground plane, sets the zoom floor
 * from the level width and centres the camera on the level's x. MoveBy and MoveTo only change the
 * position field. Each LateUpdate measures the view again, clamps that position so the view stays
 * inside the box, and then moves the transform toward it.
 */
using UnityEngine;
using LorvaTor;


namespace App {
	[RequireComponent(typeof(Camera))]
	public class CameraMovement : MonoBehaviour {
		public Camera target;
		public CameraZoom cameraZoom;
		public BoxCollider levelBounds;
		public float damping = 10f;
		[ReadOnly]
		public Vector3 position = Vector3.zero;

		float viewportTop, viewportBottom, viewportLeft, viewportRight;
		float levelTop, levelBottom, levelLeft, levelRight;

		//---------------------------------------------------
		void Awake () {
			var levelPosition = levelBounds.transform.position + levelBounds.center;
			// levelTop holds the smaller z edge and levelBottom the larger one, while levelLeft
			// holds the larger x edge and levelRight the smaller one; the clamps in LateUpdate use
			// them in that sense.
			levelTop = levelPosition.z - levelBounds.size.z * 0.5f;
			levelBottom = levelPosition.z + levelBounds.size.z * 0.5f;
			levelLeft = levelPosition.x + levelBounds.size.x * 0.5f;
			levelRight = levelPosition.x - levelBounds.size.x * 0.5f;

			UpdateViewport();

			// Example: if the view reaches 10 units to each side and the box is 25 wide, scale is
			// 0.98 * 20 / 25 = 0.784, and this becomes both the zoom minimum and the starting
			// zoom.
			var scale = 0.98f * (viewportLeft + viewportRight) / levelBounds.size.x;
			cameraZoom.minimum = scale;
			cameraZoom.SetZoom( scale, true );

			transform.position = new Vector3( levelPosition.x, 0, transform.position.z );
			position = transform.position;
		}

		//---------------------------------------------------
		public void MoveBy ( Vector3 vector, bool instant = false ) {
			// Dividing by zoom * 8 makes steps smaller as the zoom grows; at zoom 2, a vector of
			// (16, 0, 0) moves the target by 1 unit.
			MoveTo( position + vector / (cameraZoom.zoom * 8f), instant );
		}

		//---------------------------------------------------
		public void MoveTo ( Vector3 to, bool instant = false ) {
			position = to;
			if ( instant ) {
				transform.position = position;
			}
		}

		//---------------------------------------------------
		void UpdateViewport () {
			var topRight = target.ScreenPointToRay( new Vector3( 0, target.pixelHeight - 1, 0 ) );
			Vector3 hit;
			Vector3 topRightHit = Vector3.zero;
			if ( MathUtils.LinePlaneIntersection( out hit, topRight.origin, topRight.direction, Vector3.up, Vector3.zero ) ) {
				topRightHit = hit;
			}

			var rightBottom = target.ScreenPointToRay( new Vector3( 0, 0, 0 ) );
			Vector3 rightBottomHit = Vector3.zero;
			if ( MathUtils.LinePlaneIntersection( out hit, rightBottom.origin, rightBottom.direction, Vector3.up, Vector3.zero ) ) {
				rightBottomHit = hit;
			}

			var leftTop = target.ScreenPointToRay( new Vector3( target.pixelWidth - 1, target.pixelHeight - 1, 0 ) );
			Vector3 leftTopHit = Vector3.zero;
			if ( MathUtils.LinePlaneIntersection( out hit, leftTop.origin, leftTop.direction, Vector3.up, Vector3.zero ) ) {
				leftTopHit = hit;
			}

			viewportTop = transform.position.z - topRightHit.z;
			viewportBottom = rightBottomHit.z - transform.position.z;

			viewportLeft = topRightHit.x - transform.position.x;
			viewportRight = transform.position.x - leftTopHit.x;
		}

		//---------------------------------------------------
		void LateUpdate () {
			UpdateViewport();

			// Bounds

			if ( position.z - viewportTop < levelTop ) {
				position.z =  levelTop + viewportTop;
			}

			if ( position.z + viewportBottom > levelBottom ) {
				position.z = levelBottom - viewportBottom;
			}

			if ( position.x + viewportLeft > levelLeft ) {
				position.x = levelLeft - viewportLeft;
			}

			if ( position.x - viewportRight < levelRight ) {
				position.x = levelRight + viewportRight;
			}

			// Using unscaledDeltaTime keeps the easing running while game time is paused or
			// slowed, and a higher damping value reaches the target sooner.
			transform.position = Vector3.Lerp( transform.position, position, Time.unscaledDeltaTime * damping );
		}

		//---------------------------------------------------
		public void OnDrawGizmos () {
			if ( !cameraZoom || !levelBounds ) {
				return;
			}

			if ( !Application.isPlaying ) {
				UpdateViewport();
			}

			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, 0, -viewportTop));
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(0, 0, viewportBottom));
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(viewportLeft, 0, 0));
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(-viewportRight, 0, 0));

			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( levelBounds.transform.position + levelBounds.center, levelBounds.size );

		}
	}
}
