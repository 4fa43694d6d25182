/*
 * Zooms a camera by sliding its local position along the forward direction it had at start. zoom
 * is the clamped target value and currentZoom is the value shown. Each Update moves currentZoom
 * toward zoom, either through a tween set by ZoomTo or through a damped lerp, and then places the
 * camera from currentZoom. SetZoom and ZoomBy clear any tween, so a gesture takes over from an
 * animated zoom.
 */
using UnityEngine;
using LorvaTor;

namespace App {
	[RequireComponent(typeof(Camera))]
	public class CameraZoom : MonoBehaviour {
		public Camera target;

		public float minimum = 1;
		public float maximum = 2;
		public float damping = 10;

		[ReadOnly]
		public float currentZoom = 1;
		[ReadOnly]
		public float zoom = 1;

		private Transform cameraTransform;
		private Vector3 startPosition;
		private Vector3 startDirection;
		private float startDistance;

		Tween tween;

		//---------------------------------------------------
		void Awake () {
			SetInitialPosition ();
		}

		//---------------------------------------------------
		public void SetInitialPosition () {
			cameraTransform = target.transform;
			startPosition = cameraTransform.localPosition;
			// Awake calls this before Update or the gizmos use cameraTransform. The camera needs a
			// parent, because the start direction is stored in the parent's space.
			startDirection = cameraTransform.parent.InverseTransformDirection(cameraTransform.forward).normalized;
			startDistance = cameraTransform.localPosition.magnitude;
			currentZoom = zoom;
		}

		//--------------------------------------------
		public void Update () {
			UpdateZoom ();
			UpdateCameraPosition ();
		}

		//--------------------------------------------
		public void UpdateZoom () {
			if ( tween != null ) {
				currentZoom = tween.Update( Time.unscaledDeltaTime );
				if ( tween.IsComplete() ) {
					ClearTween ();
				}
			} else {
				currentZoom = Mathf.Lerp( currentZoom, zoom, Time.unscaledDeltaTime * damping );
			}
		}

		//--------------------------------------------
		void ClearTween () {
			if ( tween == null ) return;

			tween = null;
		}

		//--------------------------------------------
		public void UpdateCameraPosition () {
			// At currentZoom 1 the camera sits at its start position. At 2 it moves half of
			// startDistance along startDirection, and larger values come closer to the full
			// distance without reaching it.
			cameraTransform.localPosition = startPosition + startDirection * startDistance * (1 - 1 / currentZoom);
		}

		//--------------------------------------------
		public void ZoomBy ( float amount ) {
			ClearTween ();

			SetZoom( zoom + amount, false );
		}

		//---------------------------------------------------
		public void SetZoom ( float value, bool instant = false ) {
			value = Mathf.Clamp(value, minimum, maximum);
			zoom = value;

			if ( instant ) {
				currentZoom = value;
			}

			ClearTween ();
		}

		//--------------------------------------------
		public Tween ZoomTo ( float scale, float time = 1, Easing.Ease ease = Easing.Ease.SineInOut ) {
			// ZoomTo takes a scale from 0 to 1 rather than a zoom value: with minimum 1 and
			// maximum 2, a scale of 0.25 gives a zoom of 1.25.
			scale = Mathf.Clamp( scale, 0, 1 );
			var value = GetZoomFromScale( scale );

			if ( time > 0 ) {
				zoom = Mathf.Clamp(value, minimum, maximum);
				tween = new Tween( currentZoom, zoom, time ).SetEase( ease );
			} else {
				SetZoom( value, true );
			}

			// When time is 0 or less, SetZoom has cleared the tween, so null is returned.
			return tween;
		}

		//--------------------------------------------
		float GetZoomFromScale ( float scale ) {
			return minimum + scale * (maximum - minimum);
		}

		//--------------------------------------------
		public void OnDrawGizmos () {
			if ( cameraTransform == null ) {
				return;
			}

			Gizmos.color = Color.yellow - new Color(0,0,0,0.4f);
			Vector3 target = cameraTransform.parent.TransformPoint(startPosition);
			Gizmos.DrawSphere(cameraTransform.position, 0.3f);
			if ( currentZoom > 1 ) {
				Gizmos.DrawSphere(target, 0.3f);
			}
			Gizmos.DrawLine(cameraTransform.position, target);
		}
	}
}
