/*
 * Animates the BlurOptimized effect on a camera with DOTween. Blur enables the effect and tweens
 * blurSize from 0 up to 5, and Unblur tweens it back to 0 and disables the effect when that tween
 * completes. Each call kills the running tween first, so the latest call wins.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;


//=============================================================================
public class CameraEffects : MonoBehaviour
{
	public Camera target;

	private BlurOptimized blur;
	private Tweener blurTween;


	//-------------------------------------------------------------------------
	void Start ()
	{
		// The code falls back to the main camera, then to a Camera on this object. If that camera
		// has no BlurOptimized, Blur and Unblur return at once.
		if ( target == null )  target = Camera.main;
		if ( target == null )  target = GetComponent<Camera>();

		blur = target.GetComponent <BlurOptimized>();
	}

	//-------------------------------------------------------------------------
	public void Blur ( float time = 2.5f )
	{
		if ( blur == null )  return;

		if ( blurTween != null )  blurTween.Kill();

		blur.blurSize = 0;
		blurTween = DOTween.To(() => blur.blurSize, x => blur.blurSize = x, 5f, time )
			.SetEase( Ease.OutQuint )
			.SetUpdate(true);

		blur.enabled = true;
	}

	//-------------------------------------------------------------------------
	public void Unblur ( float time = 0.1f )
	{
		if ( blur == null )  return;

		if ( blurTween != null )  blurTween.Kill();
		blurTween = DOTween.To(() => blur.blurSize, x => blur.blurSize = x, 0f, time )
			.SetEase( Ease.OutQuint )
			.SetUpdate(true)
			.OnComplete( removeBlur );
	}

	//-------------------------------------------------------------------------
	virtual protected void removeBlur ()
	{
		blur.enabled = false;
	}
}
