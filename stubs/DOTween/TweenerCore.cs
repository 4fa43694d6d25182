// Stand-in for DOTween's TweenerCore (DOTween tween engine, not available here).
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
	sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		internal Func<T, T, T> fix;
		T start, end;
		bool hasStart;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter;
			this.setter = setter;
			this.end = end;
			this.duration = duration;
			this.lerp = lerp;
		}

		internal override void Startup()
		{
			if (hasStart)
				return;
			start = getter();
			if (fix != null)
				end = fix(start, end);
		}

		internal override void Render(int loop, float pos, bool back, bool callbacks)
		{
			if (Gone)
				return;
			float p = duration > 0 ? pos / duration : 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				p = 1 - p;
			setter(lerp(start, end, Eval(p)));
		}

		internal override void From()
		{
			if (started)
				return;
			T to = getter();
			start = end;
			end = to;
			hasStart = true;
			setter(start);
		}

		public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
		{
			if (newStartValue is T)
				start = (T)newStartValue;
			else if (typeof(T) == typeof(float) && newStartValue is IConvertible)
				start = (T)(object)Convert.ToSingle(newStartValue);
			else
			{
				Debug.LogError("DOTween: ChangeStartValue: " + newStartValue + " is not a " + typeof(T).Name);
				return this;
			}
			hasStart = true;
			if (newDuration > 0)
				duration = newDuration;
			elapsed = 0;
			complete = false;
			return this;
		}
	}

	static class Make
	{
		internal static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration, bool snap = false)
		{
			return DOTween.Add(new TweenerCore<float>(getter, setter, end, duration, (a, b, e) => Snap(a + (b - a) * e, snap)), target);
		}

		internal static TweenerCore<Vector3> Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration, bool snap = false)
		{
			return DOTween.Add(new TweenerCore<Vector3>(getter, setter, end, duration, (a, b, e) => new Vector3(Snap(a.x + (b.x - a.x) * e, snap), Snap(a.y + (b.y - a.y) * e, snap), Snap(a.z + (b.z - a.z) * e, snap))), target);
		}

		internal static Tweener Axis(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, bool y, float end, float duration, bool snap)
		{
			return Float(target, () => y ? getter().y : getter().x, a =>
			{
				Vector3 v = getter();
				if (y)
					v.y = a;
				else
					v.x = a;
				setter(v);
			}, end, duration, snap);
		}

		internal static Tweener Color(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration)
		{
			return DOTween.Add(new TweenerCore<Color>(getter, setter, end, duration, (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e)), target);
		}

		internal static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float end, float duration)
		{
			return Float(target, () => getter().a, a =>
			{
				Color c = getter();
				c.a = a;
				setter(c);
			}, end, duration);
		}

		internal static Tweener Rotate(object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 end, float duration, RotateMode mode)
		{
			var t = Vector(target, () => getter().eulerAngles, v => setter(Quaternion.Euler(v)), end, duration);
			// Here only Fast and LocalAxisAdd change the end value, and LocalAxisAdd simply adds
			// the Euler angles axis by axis; in DOTween, LocalAxisAdd rotates about the local axes
			// as Transform.Rotate in self space does. Any other mode here tweens straight to the
			// end as absolute Euler angles.
			if (mode == RotateMode.Fast)
				t.fix = (a, b) => new Vector3(a.x + Delta(a.x, b.x), a.y + Delta(a.y, b.y), a.z + Delta(a.z, b.z));
			else if (mode == RotateMode.LocalAxisAdd)
				t.fix = (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
			return t;
		}

		static float Delta(float from, float to)
		{
			float d = (to - from) % 360;
			return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
		}

		static float Snap(float v, bool snap)
		{
			return snap ? (float)Math.Round(v) : v;
		}
	}
}
