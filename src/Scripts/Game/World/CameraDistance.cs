/*
 * Zooms a camera by easing its field of view toward targetFov, which is kept between minFov and
 * maxFov. Awake widens maxFov on screens narrower than 16:9 and starts fully zoomed out. zoomScale
 * reports the current position in that range.
 */
using UnityEngine;


//=============================================================================
public class CameraDistance : MonoBehaviour
{
	public Camera target;
	[Header("FieldOfView based zooming")]
	public float minFov = 10;
	public float maxFov = 18;
	[Tooltip("Lerp speed damping (higher is slower)")]
	public float damping = 10;
	[HideInInspector]
	public float zoomScale = 1;

	private float targetFov;
	private float referenceAspect = 16f / 9f;

	//-------------------------------------------------------------
	void Awake ()
	{
		// For a 4:3 screen the factor is 1 + (1.778 - 1.333) * 0.4 = 1.178, which rounds to 1.18,
		// so a maxFov of 18 becomes 21.24.
		float aspect = 1f + (referenceAspect - Camera.main.aspect) * 0.4f;
		aspect = Mathf.Round( aspect * 100f )  / 100f;
		maxFov *= aspect;

		target.fieldOfView = targetFov = maxFov;
	}

	//-------------------------------------------------------------
	void Update ()
	{
		float dt = Time.unscaledDeltaTime;

		target.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, targetFov, dt * damping);
		zoomScale = (target.fieldOfView - minFov) / (maxFov - minFov);

		float dif = Mathf.Abs(Camera.main.fieldOfView - targetFov);
		if (dif < 0.01)
		{
			 Camera.main.fieldOfView = targetFov;
		}
	}

	//-------------------------------------------------------------
	public void ZoomBy ( float scale, float speed = 1 )
	{
		// A scale above 1 narrows the view: with targetFov 20, scale 1.1 and speed 1, the target
		// becomes 20 - 2 = 18.
		targetFov = targetFov + targetFov * (1f - scale) * speed;
		targetFov = Mathf.Clamp( targetFov, minFov, maxFov );
	}

	//-------------------------------------------------------------
	public void Reset () {
		targetFov = minFov;
	}
}
