// Stand-in for DOTween's Tween and Tweener (DOTween tween engine, not available here).
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Holds only part of DOTween's Ease set: values the library has, such as Unset, InOutQuart,
	/// InExpo, InOutExpo, the Circ eases, InElastic and InBounce, are missing, so code here cannot
	/// name them.
	/// </summary>
	public enum Ease
	{
		Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart,
		InQuint, OutQuint, InOutQuint, OutExpo, InBack, OutBack, InOutBack, OutElastic, OutBounce
	}

	/// <summary>
	/// Lacks DOTween's Incremental loop type.
	/// </summary>
	public enum LoopType
	{
		Restart, Yoyo
	}

	/// <summary>
	/// Lacks DOTween's WorldAxisAdd mode.
	/// </summary>
	public enum RotateMode
	{
		Fast, FastBeyond360, LocalAxisAdd
	}

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, waited, elapsed, overshoot = 1.70158f;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal bool independent, playing = true, started, complete, killed, nested;
		internal TweenCallback onStart, onUpdate, onComplete;

		internal float Full
		{
			get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal virtual void Startup()
		{
		}

		internal abstract void Render(int loop, float pos, bool back, bool callbacks);

		internal virtual void Stop()
		{
			killed = true;
			playing = false;
		}

		internal void Advance(float dt)
		{
			if (waited < delay)
			{
				waited += dt;
				if (waited < delay - 1e-5f)
					return;
				dt = Math.Max(0, waited - delay);
				waited = delay;
			}
			Seek(elapsed + dt, true);
		}

		internal void Seek(float t, bool callbacks)
		{
			if (killed)
				return;
			if (!started)
			{
				started = true;
				Startup();
				Call(onStart);
				if (killed)
					return;
			}
			float full = Full;
			bool back = t < elapsed;
			elapsed = t < 0 ? 0 : t > full - 1e-5f ? full : t;
			bool done = elapsed >= full;
			int loop = done ? Math.Max(loops, 1) - 1 : (int)(elapsed / duration);
			Render(loop, done ? duration : elapsed - loop * duration, back, callbacks);
			if (killed)
				return;
			Call(onUpdate);
			bool fire = done && !complete;
			complete = done;
			if (fire)
				Call(onComplete);
			if (done && !nested)
				Stop();
		}

		internal void Kill(bool complete)
		{
			if (killed)
				return;
			if (complete)
				Complete();
			Stop();
		}

		internal void Complete()
		{
			if (killed || loops < 0)
				return;
			waited = delay;
			Seek(Full, false);
		}

		internal void Rewind(bool includeDelay)
		{
			if (killed)
				return;
			playing = false;
			if (includeDelay)
				waited = 0;
			if (started)
				Render(0, 0, true, false);
			elapsed = 0;
			complete = false;
		}

		internal void Goto(float to, bool andPlay)
		{
			if (killed)
				return;
			waited = delay;
			playing = andPlay;
			Seek(to, false);
		}

		internal static void Call(TweenCallback callback)
		{
			if (callback == null)
				return;
			if (DOTween.errors == null)
				callback();
			else
			{
				try
				{
					callback();
				}
				catch (Exception e)
				{
					DOTween.errors.Add(e);
				}
			}
		}

		internal bool Gone
		{
			get
			{
				var o = target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		internal float Eval(float t)
		{
			if (curve != null)
				return curve.Evaluate(t);
			float s = overshoot, u = t - 1;
			switch (ease)
			{
				case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2;
				case Ease.InQuad: return Power(t, 2, 0);
				case Ease.OutQuad: return Power(t, 2, 1);
				case Ease.InOutQuad: return Power(t, 2, 2);
				case Ease.InCubic: return Power(t, 3, 0);
				case Ease.OutCubic: return Power(t, 3, 1);
				case Ease.InOutCubic: return Power(t, 3, 2);
				case Ease.InQuart: return Power(t, 4, 0);
				case Ease.OutQuart: return Power(t, 4, 1);
				case Ease.InQuint: return Power(t, 5, 0);
				case Ease.OutQuint: return Power(t, 5, 1);
				case Ease.InOutQuint: return Power(t, 5, 2);
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: return u * u * ((s + 1) * u + s) + 1;
				case Ease.InOutBack:
					s *= 1.525f;
					if (t < 0.5f)
						return t * t * 2 * ((s + 1) * 2 * t - s);
					u = 2 * t - 2;
					return (u * u * ((s + 1) * u + s) + 2) / 2;
				case Ease.OutElastic:
					if (t <= 0 || t >= 1)
						return t <= 0 ? 0 : 1;
					float p = 0.3f, shift = p / 4;
					if (s < 1)
						s = 1;
					else
						shift = p / (2 * (float)Math.PI) * (float)Math.Asin(1 / s);
					return s * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - shift) * 2 * Math.PI / p) + 1;
				case Ease.OutBounce:
					if (t < 1 / 2.75f)
						return 7.5625f * t * t;
					if (t < 2 / 2.75f)
						return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
					if (t < 2.5f / 2.75f)
						return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
					return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
			}
			return t;
		}

		static float Power(float t, int n, int kind)
		{
			if (kind == 0)
				return (float)Math.Pow(t, n);
			if (kind == 1)
				return 1 - (float)Math.Pow(1 - t, n);
			return t < 0.5f ? (float)Math.Pow(2 * t, n) / 2 : 1 - (float)Math.Pow(2 - 2 * t, n) / 2;
		}
	}

	public abstract class Tweener : Tween
	{
		internal Tweener()
		{
		}

		public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);

		internal abstract void From();
	}
}
