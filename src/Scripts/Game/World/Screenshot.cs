/*
 * Take starts a coroutine on this component, so its GameObject must be active; the finished
 * capture arrives as a new Texture2D through onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

//-----------------------------------------------
// Picture of the screen, taken once the frame is drawn
public class Screenshot : MonoBehaviour
{
	//-----------------------------------------------
	public void Take (Action<Texture2D> onComplete)
	{
		StartCoroutine(Capture(onComplete));
	}

	//-----------------------------------------------
	IEnumerator Capture (Action<Texture2D> onComplete)
	{
		yield return new WaitForEndOfFrame();
		onComplete(ScreenCapture.CaptureScreenshotAsTexture());
	}
}
