/*
 * Turns Lean.LeanTouch input into camera control. While the component is enabled, pinch events are
 * scaled into CameraZoom.ZoomBy, and each LateUpdate passes the frame's drag delta to
 * CameraMovement.MoveBy, with screen y mapped to world z.
 */
using UnityEngine;

namespace App {
	public class CameraGestures : MonoBehaviour {
		public CameraZoom cameraZoom;
		public CameraMovement cameraMovement;
		public float zoomSpeed = 1;
		public float moveSpeed = 0.025f;
		public bool zoomEnabled = true;

		//-------------------------------------------------------------------------
		protected virtual void OnEnable () {
			Lean.LeanTouch.OnFingerUp += OnFingerUp;
			Lean.LeanTouch.OnPinch    += OnPinch;
		}

		//-------------------------------------------------------------------------
		protected virtual void OnDisable () {
			Lean.LeanTouch.OnFingerUp -= OnFingerUp;
			Lean.LeanTouch.OnPinch    -= OnPinch;
		}

		//-------------------------------------------------------------------------
		void LateUpdate () {
			if ( Lean.LeanTouch.DragDelta.magnitude > 0 ) {
				cameraMovement.MoveBy ( new Vector3( Lean.LeanTouch.DragDelta.x * moveSpeed, 0, Lean.LeanTouch.DragDelta.y * moveSpeed ) );
			}
		}

		//-------------------------------------------------------------------------
		public void OnFingerUp ( Lean.LeanFinger finger ) {
		}

		//-------------------------------------------------------------------------
		public void OnPinch ( float pinch ) {
			if ( !zoomEnabled ) return;

			// A pinch of 1 gives ZoomBy(0) and changes nothing; with zoomSpeed 1, a pinch of 1.1
			// adds 0.1 to the zoom target and a pinch of 0.9 subtracts 0.1.
			cameraZoom.ZoomBy ( (pinch - 1) * zoomSpeed );
		}
	}
}
