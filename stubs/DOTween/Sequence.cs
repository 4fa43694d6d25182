// Stand-in for DOTween's Sequence (DOTween tween engine, not available here).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			internal float at;
			internal Tween tween;
			internal TweenCallback callback;
		}

		readonly List<Item> items = new List<Item>();
		int lastLoop;
		float lastPos = -1;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		public Sequence Append(Tween t)
		{
			return Insert(duration, t);
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return InsertCallback(duration, callback);
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			if (t == null || t == this || t.nested || t.killed)
				return this;
			t.nested = true;
			if (t.loops < 0)
				t.loops = 1;
			atPosition += t.delay;
			t.delay = t.waited = 0;
			Add(atPosition, t, null);
			duration = Math.Max(duration, atPosition + t.Full);
			return this;
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			Add(atPosition, null, callback);
			duration = Math.Max(duration, atPosition);
			return this;
		}

		void Add(float at, Tween t, TweenCallback callback)
		{
			int i = items.Count;
			while (i > 0 && items[i - 1].at > at)
				i--;
			items.Insert(i, new Item { at = at, tween = t, callback = callback });
		}

		internal override void Render(int loop, float pos, bool back, bool callbacks)
		{
			if (back)
				Segment(loop, pos, pos, true, false);
			else
			{
				for (; lastLoop < loop && !killed; lastLoop++, lastPos = -1)
					Segment(lastLoop, lastPos, duration, false, callbacks);
				Segment(loop, lastPos, pos, false, callbacks);
			}
			lastLoop = loop;
			lastPos = back && loop == 0 && pos == 0 ? -1 : pos;
		}

		void Segment(int loop, float from, float to, bool back, bool callbacks)
		{
			bool mirror = loopType == LoopType.Yoyo && loop % 2 == 1;
			for (int n = 0; n < items.Count && !killed; n++)
			{
				Item it = items[back != mirror ? items.Count - 1 - n : n];
				Tween t = it.tween;
				if (t == null)
				{
					float at = mirror ? duration - it.at : it.at;
					if (callbacks && at > from && at <= to)
						Call(it.callback);
					continue;
				}
				float local = (mirror ? duration - to : to) - it.at;
				if ((t.started || local >= 0) && !(t.complete && local >= t.Full))
					t.Seek(local, callbacks);
			}
		}

		internal override void Stop()
		{
			base.Stop();
			foreach (Item it in items)
				if (it.tween != null)
					it.tween.Stop();
		}
	}
}
