/*
 * Extension methods that tween a ColorTweaks' saturation and add values with DOTween, ignoring
 * Time.timeScale, and push each new value to the material. DoFlash chains two DoAdd tweens: a rise
 * to the peak in 30% of the time, then a fall to the end value in the remaining 70%.
 */
using UnityEngine;
using DG.Tweening;
using LorvaTor.UI;

namespace UI
{
    public static class ColorAnimations
    {
        public static Tweener DoSaturation( this ColorTweaks target, float to, float time=0.3f ){
            target.enabled = true;
            return DOTween.To(()=> target.saturation, x=> {
                target.saturation = x;
                target.UpdateMaterial();
            }, to, time)
            	.SetEase(Ease.OutQuint)
            	.SetUpdate(true);
        }
        public static Tweener DoAdd( this ColorTweaks target, float to, float time=0.3f ){
            target.enabled = true;
            return DOTween.To(()=> target.add, x=> {
                target.add = x;
                if(target.material!=null){
                   	target.UpdateMaterial();    
                }
                
            }, to, time)
            	.SetEase(Ease.OutQuint)
            	.SetUpdate(true)
            	.SetTarget(target);
        }
        public static Tweener DoFlash( this ColorTweaks target, float time=0.55f, TweenCallback onComplete=null, float to=1, float end=0 ){
        	// DoAdd tags its tweens with this ColorTweaks as target, so this stops a running flash
        	// before a new one starts.
        	DOTween.Kill(target);
        	// With the default 0.55 s, the rise takes 0.165 s and the fall 0.385 s; onComplete
        	// fires only after the fall.
        	var tween = target.DoAdd(to, time*0.3f)
        		.SetEase(Ease.InQuint)
        		.OnComplete(()=>{
        			target.DoAdd(end, time*0.7f)
        				.SetEase(Ease.OutQuart)
        				.OnComplete(onComplete);
        		});
        	return tween.SetUpdate(true);
        }
    }
}
