// Stand-in for DOTween's shortcut extensions (DOTween tween engine, not available here).
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Make.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Make.Axis(target, () => target.localScale, v => target.localScale = v, true, endValue, duration, false);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Make.Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Make.Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make.Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make.Axis(target, () => target.position, v => target.position = v, false, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make.Axis(target, () => target.position, v => target.position = v, true, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make.Axis(target, () => target.localPosition, v => target.localPosition = v, false, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make.Axis(target, () => target.localPosition, v => target.localPosition = v, true, endValue, duration, snapping);
		}

		/// <summary>
		/// Unlike DOTween, whose DOPunchPosition also takes elasticity and snapping arguments, this
		/// stub has neither, and its offset is punch times sin(e·π·vibrato)·(1−e).
		/// </summary>
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10)
		{
			return DOTween.Add(new TweenerCore<Vector3>(() => target.localPosition, v => target.localPosition = v, punch, duration, (a, b, e) =>
			{
				float k = (float)Math.Sin(e * Math.PI * vibrato) * (1 - e);
				return new Vector3(a.x + b.x * k, a.y + b.y * k, a.z + b.z * k);
			}), target);
		}

		public static Tweener DOIntensity(this Light target, float endValue, float duration)
		{
			return Make.Float(target, () => target.intensity, x => target.intensity = x, endValue, duration);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static int DORewind(this Component target)
		{
			return DOTween.Each(target, t => t.Rewind(true));
		}

		public static int DOComplete(this Component target)
		{
			return DOTween.Each(target, t => t.Complete());
		}

		public static int DOPlay(this Component target)
		{
			return DOTween.Each(target, t => t.playing = true);
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Make.Float(target, () => target.alpha, x => target.alpha = x, endValue, duration);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Make.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this Outline target, float endValue, float duration)
		{
			return Make.Alpha(target, () => target.effectColor, c => target.effectColor = c, endValue, duration);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return Make.Color(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			return Make.Float(target, () => target.fillAmount, x => target.fillAmount = x, Math.Max(0, Math.Min(1, endValue)), duration);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return Make.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Make.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, false, endValue, duration, snapping);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Make.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, true, endValue, duration, snapping);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return Make.Vector(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
		}
	}
}
