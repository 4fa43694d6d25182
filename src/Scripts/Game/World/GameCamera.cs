/*
 * Front end for the camera rig on this object. Awake takes the camera from CameraMovement and sets
 * it as current. The public methods pass centring to CameraMovement.MoveTo, zooming to
 * CameraZoom.ZoomTo and interactivity to the CameraGestures component.
 */
using UnityEngine;
using App;
using LorvaTor;
using LorvaTor.Injection;

//-----------------------------------------------
public class GameCamera : MonoBehaviour
{
	public Camera cam;


	//-----------------------------------------------
	void Awake ()
	{
		cam = GetComponent<CameraMovement>().target;
		Camera.SetupCurrent(cam);
	}

	//-----------------------------------------------
	void Start ()
	{
		Injector.Inject ( this );
	}

	//-----------------------------------------------
	void OnDestroy ()
	{

	}

	//-----------------------------------------------
	public void SetInteractive ( bool interactive )
	{
		GetComponent <CameraGestures>().enabled = interactive;
	}

	//-----------------------------------------------
	public void CenterOn ( Transform target, float zoom = -1 )
	{
		GetComponent <CameraMovement>().MoveTo( target.position );

		if ( zoom >= 0 ) {
			// Each update of the zoom tween runs CenterOn again without a zoom, so MoveTo keeps
			// getting the target's current position while the tween runs.
			ZoomTo ( zoom, 0.6f, Easing.Ease.SineOut ).OnUpdate( (value) => CenterOn( target ) );
		}
	}

	//-----------------------------------------------
	public void CenterOnEdges ( Transform target, Vector2 viewportPadding )
	{
		CameraMovement cameraMovement = GetComponent <CameraMovement>();

		if ( cam.IsNearEdges( target.transform.position, viewportPadding ) ) {
			cameraMovement.MoveTo( target.position );
		}
	}

	//-----------------------------------------------
	public void CenterWhenBottomLeft ( Transform target )
	{
		CameraMovement cameraMovement = GetComponent <CameraMovement>();

		var viewport = cam.WorldToViewportPoint( target.position );
		// Re-centres only when the target is in the lower-left of the view, below 40% of the width
		// and 20% of the height in viewport coordinates.
		if ( viewport.x < 0.4f && viewport.y < 0.2f ) {
			cameraMovement.MoveTo( target.position );
		}
	}

	//-----------------------------------------------
	 public Tween ZoomTo ( float scale, float time = 1, Easing.Ease ease = Easing.Ease.SineInOut )
	 {
	 	return GetComponent <CameraZoom>().ZoomTo( scale, time, ease );
	 }

	//-----------------------------------------------
	public bool IsOnViewport ( Transform target )
	{
		return cam.IsOnViewport ( target.position );
	}
}
