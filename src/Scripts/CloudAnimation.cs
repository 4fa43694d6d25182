/*
 * Loops a cloud image drifting from its starting point toward a random local target while fading
 * out, then snaps it back, restores its alpha and starts over. Each cycle picks a new target and
 * duration from the two threshold vectors. The first cycle can begin part way through so several
 * clouds start out of step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CloudAnimation : MonoBehaviour 	
{
	/// <summary>
	/// x is the horizontal limit either side of zero; y is the upper bound for a target height that
	/// starts at 50.
	/// </summary>
	public Vector2 targetTreshold = new Vector2(550, 200);
	/// <summary>
	/// Minimum and maximum cycle duration in seconds.
	/// </summary>
	public Vector2 durationTreshold = new Vector2(10, 15);
	public float speed = 1;
	[Range(0, 1)]
	public float startTweenAtPercent = 0;
	public Image image;

	bool startedOnce = false;
	Vector3 initPos;
	float initAlpha;
	Tweener alphaTween;
	
	// Use this for initialization
	void Start () 
	{
		initPos  = transform.position;
		// The restored alpha is read from this object's Image, while the fade acts on the image
		// field.
		initAlpha = GetComponent<Image>().color.a;
		StartAnim();
	}
	
	void checkLimit()
	{
		RectTransform currRect = this.transform as RectTransform;
		RectTransform parentRect = currRect.root as RectTransform;
		if (currRect.position.x + currRect.sizeDelta.x*0.5f <= 0)
		{
			transform.position = new Vector2(parentRect.sizeDelta.x + currRect.sizeDelta.x , transform.position.y);
		}
	}
	
	void StartAnim()
	{
		float targetX = Random.Range(targetTreshold.x * -1, targetTreshold.x);
		float targetY = Random.Range(50, targetTreshold.y);
		float duration = Random.Range(durationTreshold.x, durationTreshold.y);

		// The move tween's completion drives the loop through RestartAnim.
		var moveTween = transform.DOLocalMove(new Vector3(targetX, targetY), duration).SetEase(Ease.OutQuad).OnComplete(
			() =>
			{
				RestartAnim();
			}
		);


		alphaTween = DOTween.ToAlpha(()=> image.color, x=> image.color = x, 0, duration).SetEase(Ease.InQuad);
		// Only the first cycle skips ahead. For example, 0.5 with a 12 second duration jumps both
		// tweens to 6 seconds.
		if(startTweenAtPercent > 0 && !startedOnce)
		{
			startedOnce = true;
			moveTween.Goto(duration * startTweenAtPercent, true);
			alphaTween.Goto(duration * startTweenAtPercent, true);
		}
	}

	void RestartAnim()
	{
		if(alphaTween != null)
		{
			// The old fade is killed so it cannot keep changing the alpha after the reset.
			alphaTween.Kill();
		}

		// Resets to the recorded world position with z set to zero.
		transform.position = new Vector3(initPos.x, initPos.y);
		var imgColor = image.color;
		imgColor.a = initAlpha;
		image.color = imgColor;
		StartAnim();
	}
}
