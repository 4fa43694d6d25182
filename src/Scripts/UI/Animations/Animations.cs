/*
 * A static hub of shared animation helpers: one instance each of the fade, slide, move, pop and
 * feedback sets, plus extension shortcuts that forward to them and to Delay.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
namespace UI 
{
	public static class Animations 
	{
		public static AnimationCurves curves;
		public static FadeAnimations fade = new FadeAnimations();
		public static SlideAnimations slide = new SlideAnimations();
		public static MoveAnimations move = new MoveAnimations();
		public static PopAnimations pop = new PopAnimations();
		public static FeedbackAnimations feedback = new FeedbackAnimations();

		public static Delay DelayCallTo( Action action, float seconds, Transform context ){
			return Delay.DelayCallTo(action, seconds, context);
		}

		/// <summary>
		/// Returns a copy with only alpha replaced; Color is a struct, so the caller's value is
		/// unchanged.
		/// </summary>
		public static Color ColorAlpha( this Color color, float alpha ){
			return new Color(color.r, color.g, color.b, alpha);
		}

		public static void SetAlpha( this Graphic target, float alpha ){
			fade.SetAlpha(target, alpha);
		}

		public static Tweener PopFadeIn( this Transform target, float time=0.3f, float scale=0.9f, float to=1, Ease ease = Ease.OutBack, float alpha=1 ){
			return pop.PopFadeIn(target, time, scale, to, ease, alpha);
		}
	}
}
