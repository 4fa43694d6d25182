// Stand-in for DOTween's DOTween class (DOTween tween engine, not available here).
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static int frame;
		internal static List<Exception> errors;

		static DOTween()
		{
			Engine.onUpdate += Update;
		}

		internal static T Add<T>(T t, object target) where T : Tween
		{
			Sync();
			t.target = target;
			tweens.Add(t);
			return t;
		}

		static void Sync()
		{
			if (Engine.frame < frame)
			{
				tweens.ForEach(t => t.Stop());
				tweens.Clear();
			}
			frame = Engine.frame;
		}

		static void Update()
		{
			Sync();
			errors = new List<Exception>();
			foreach (Tween t in tweens.ToArray())
			{
				try
				{
					if (t.killed || t.nested)
						continue;
					if (t.Gone)
						t.Stop();
					else if (t.playing)
						t.Advance(t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: tween killed, its target is gone (" + e.Message + ")");
					t.Stop();
				}
			}
			tweens.RemoveAll(t => t.killed || t.nested);
			var list = errors;
			errors = null;
			if (list.Count == 1)
				ExceptionDispatchInfo.Capture(list[0]).Throw();
			if (list.Count > 1)
				throw new AggregateException(list);
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Make.Float(null, getter, setter, endValue, duration);
		}

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return Make.Alpha(null, getter, setter, endValue, duration);
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence(), null);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			return Each(targetOrId, t => t.Kill(complete));
		}

		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
		{
			return tweens.Exists(t => Is(t, targetOrId) && (t.playing || !alsoCheckIfIsPlaying));
		}

		internal static int Each(object target, Action<Tween> action)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
				if (Is(t, target))
				{
					action(t);
					n++;
				}
			return n;
		}

		/// <summary>
		/// This stub matches only by target reference, unlike DOTween, whose Kill and IsTweening
		/// also match a tween whose id equals targetOrId.
		/// </summary>
		static bool Is(Tween t, object target)
		{
			return !t.killed && !t.nested && target != null && ReferenceEquals(t.target, target);
		}
	}
}
