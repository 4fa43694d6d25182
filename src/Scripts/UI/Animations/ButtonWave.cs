/*
 * Runs two independent endless yoyo tweens on a UI element, one pulsing its scale and one swinging
 * its anchored position, and puts back the resting scale or position when each is stopped. Each
 * tween is held in a field, so a second start call logs a warning and returns the running tween
 * instead of stacking another. OnDestroy stops both and kills any other tweens on the
 * RectTransform.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonWave : MonoBehaviour
{
	[HideInInspector]
	public float scale = -1;

	protected Tweener waveTween;
	protected Tweener wavePositionTween;
	protected Vector2 returnPosition;
	
	void Awake(){
		// A scale set above zero before Awake is kept; otherwise the resting scale is read from
		// the current x scale.
		if(scale <= 0)
		scale = transform.localScale.x;
	}
	
	void OnDestroy(){
		StopAll();
	}

	public void StopAll(){
		StopWaving();
		StopWavePosition();
		
		GetComponent<RectTransform>().DOKill(true);
	}

	public Tweener StartWaving( float waveTime=0.5f, float scaleFactor = 0.9f ){
		
		if(waveTween!=null) {
			Debug.LogWarning("Wave already running");
			return waveTween;
		}
		
		// For example, with scale 1 and factor 0.9 the element shrinks to 0.9 over waveTime and
		// grows back, forever (-1 loops).
		return waveTween = GetComponent<RectTransform>().DOScale(scale*scaleFactor, waveTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}
	
	public void StopWaving( ){
		if(waveTween==null) return;
		
		waveTween.Kill(true);
		waveTween = null;
		GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
	}
	
	public Tweener WavePosition( Vector2 offset, float waveTime=0.5f, float scaleFactor = 0.9f ){
		
		if(wavePositionTween!=null) {
			Debug.LogWarning("Wave already running");
			return wavePositionTween;
		}

		returnPosition = GetComponent<RectTransform>().anchoredPosition;
		return wavePositionTween = GetComponent<RectTransform>().DOAnchorPos(returnPosition+offset, waveTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}
	
	public void StopWavePosition( ){
		if(wavePositionTween==null) return;
		
		wavePositionTween.Kill(true);
		wavePositionTween = null;
		GetComponent<RectTransform>().anchoredPosition = returnPosition;
	}


}
