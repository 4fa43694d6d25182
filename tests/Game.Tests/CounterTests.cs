/*
 * Tests of counter widgets, each built alone as a root object and moved through time with
 * Engine.Run: BaseCounter animating toward a value, following a value set mid-animation and
 * ignoring changes while locked; ProgressCounter's text and slider; and TimerView's countdown, its
 * callbacks and its animated fill.
 */
using DG.Tweening;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CounterTests : EngineTest
	{
		[Fact]
		public void CounterAnimatesAndFollowsANewValueUnlessLocked()
		{
			var counter = Engine.AddRoot<BaseCounter>("Counter");
			BaseCounter done = null;
			counter.onAnimationComplete.AddListener(c => done = c);
			counter.AnimateTo(100, 1f);
			Engine.Run(0.5f);
			Assert.InRange(int.Parse(counter.counter.text), 1, 99);
			// Setting the value mid-animation makes the counter settle on 20 instead of 100, and
			// the completion event still hands over the counter.
			counter.value = 20;
			Engine.Run(1f);
			Assert.Equal("20", counter.counter.text);
			Assert.Same(counter, done);

			counter.Lock();
			counter.value = 5;
			// While locked, AnimateTo returns no tween and the value set just before is ignored
			// too: value and text stay at 20.
			Assert.Null(counter.AnimateTo(5));
			Assert.Equal(20, counter.value);
			Assert.Equal("20", counter.counter.text);
		}

		[Fact]
		public void ProgressCounterShowsValueOverTotalOnItsSlider()
		{
			var progress = Engine.AddRoot<ProgressCounter>("Progress");
			progress.Set(3, 10);
			Assert.Equal("3/10", progress.counter.text);
			Assert.Equal(0.3f, progress.slider.value, 3);
			progress.AnimateTo(10, 0.5f);
			Engine.Run(0.6f);
			Assert.Equal("10/10", progress.counter.text);
			Assert.Equal(1f, progress.slider.value, 3);
		}

		[Fact]
		public void TimerCountsDownToItsEnd()
		{
			var timer = Engine.AddRoot<TimerView>("Timer");
			int done = 0;
			// Ten seconds left of twenty shows "0:10" and fills the slider to 10 / 20 = 0.5.
			timer.SetCountdown(10, 20, () => done++);
			Assert.Equal("0:10", timer.text.text);
			Assert.Equal(0.5f, timer.slider.value, 3);
			Engine.Run(2f);
			Assert.Equal("0:08", timer.text.text);
			Engine.Run(8.1f);
			Assert.Equal("0:00", timer.text.text);
			Assert.Equal(1, done);

			int again = 0;
			timer.SetCountdown(1, 1, () => again++);
			Engine.Run(1.1f);
			// A new countdown must not call the previous callback again; each runs once.
			Assert.Equal(1, done);
			Assert.Equal(1, again);
		}

		[Fact]
		public void AnimatedFillEmptiesTheTimer()
		{
			var timer = Engine.AddRoot<TimerView>("Timer");
			timer.SetCountdown(100, 100);
			bool filled = false;
			// The fill animation ends with the slider full and the text at zero, as a finished
			// countdown would show.
			timer.AnimateFill(0.6f).OnComplete(() => filled = true);
			Engine.Run(0.7f);
			Assert.True(filled);
			Assert.Equal("0:00", timer.text.text);
			Assert.Equal(1f, timer.slider.value, 3);
		}
	}
}
