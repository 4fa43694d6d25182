// Stand-in for DOTween's tween settings and control extensions (DOTween tween engine, not available here).
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease, float overshoot = 1.70158f) where T : Tween
		{
			t.ease = ease;
			t.overshoot = overshoot;
			t.curve = null;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.ease = Ease.Linear;
			t.curve = animCurve;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.independent = isIndependentUpdate;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (!t.started && !t.nested)
				t.delay = delay;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			if (!t.started)
			{
				t.loops = loops == 0 ? 1 : loops;
				t.loopType = loopType;
			}
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T From<T>(this T t) where T : Tweener
		{
			t.From();
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
				t.Kill(complete);
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && !t.killed && !t.nested)
				t.playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null && !t.nested)
				t.playing = false;
			return t;
		}

		public static void Rewind(this Tween t, bool includeDelay = true)
		{
			if (t != null && !t.nested)
				t.Rewind(includeDelay);
		}

		public static void Goto(this Tween t, float to, bool andPlay = false)
		{
			if (t != null && !t.nested)
				t.Goto(to, andPlay);
		}

		public static void Complete(this Tween t)
		{
			if (t != null && !t.nested)
				t.Complete();
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && !t.killed && t.playing;
		}
	}
}
