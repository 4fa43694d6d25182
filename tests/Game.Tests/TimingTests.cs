/*
 * Tests the timing helpers by themselves: Delay callbacks against the engine clock and time scale,
 * Tween easing, loops, yoyo and chains, TimerState against explicit DateTimes, and TimeUtils
 * formatting. It also tests SocketQuery against a loopback UDP echo. Engine time moves only
 * through Engine.Run and Engine.Step, so every assertion sits at a known point of simulated time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using LorvaTor;
using LorvaTor.Web;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TimingTests : EngineTest
	{
		[Fact]
		public void DelayTweenTimerAndTimeText()
		{
			// The time scale is 0, yet the default Delay fires after one second, so it runs on
			// unscaled time.
			Time.timeScale = 0;
			bool called = false;
			Delay.DelayCallTo(() => called = true, 1, null);
			Engine.Run(0.9f);
			Assert.False(called);
			Engine.Run(0.2f);
			Assert.True(called);

			// SineInOut at the halfway point gives the midpoint, 5.
			Assert.Equal(5, new Tween(0, 10, 1).SetEase(Easing.Ease.SineInOut).Update(0.5f), 3);

			var timer = new TimerState { total = 60 };
			var start = new DateTime(2020, 1, 1);
			timer.Start(start);
			timer.Update(start.AddSeconds(15));
			// Fifteen of sixty seconds have passed: 45 remain and progress is 0.25.
			Assert.Equal(45, timer.remaining);
			Assert.Equal(0.25f, timer.progress);

			// 3900 seconds is one hour and five minutes, shown as hours and minutes. 247 seconds
			// shows as minutes:seconds, 4:07.
			Assert.Equal("1h 05m", TimeUtils.Format(3900));
			Assert.Equal("4:07", TimeUtils.Format(247));
		}

		[Fact]
		public void DelayRunsNowOnScaledTimeOrNeverWhenCancelled()
		{
			int now = 0, scaled = 0, dropped = 0, forced = 0, orphan = 0;
			// A zero delay runs at once and returns null.
			Assert.Null(Delay.DelayCallTo(() => now++, 0, null));
			Time.timeScale = 0;
			// SetUpdate(false) waits on scaled time, so it doesn't run at scale 0 and runs once
			// after the scale goes to 1. Cancel() drops its call, and Cancel(true) runs its call
			// despite the 5-second delay. Destroying the context transform drops the call tied to
			// it.
			Delay.DelayCallTo(() => scaled++, 0.5f, null).SetUpdate(false);
			Delay.DelayCallTo(() => dropped++, 0.5f, null).Cancel();
			Delay.DelayCallTo(() => forced++, 5, null).Cancel(true);
			var context = new GameObject("Context");
			Delay.DelayCallTo(() => orphan++, 0.5f, context.transform);
			UnityEngine.Object.Destroy(context);
			Engine.Run(1);
			Assert.Equal(new[] { 1, 0, 0, 1, 0 }, new[] { now, scaled, dropped, forced, orphan });
			Time.timeScale = 1;
			Engine.Run(1);
			Assert.Equal(1, scaled);
		}

		[Fact]
		public void TweenLoopsYoyoAndChains()
		{
			Easing.Method linear = t => t;
			// Linear yoyo: after one second the value is at 10, and 0.25 seconds more brings it
			// back to 7.5.
			var yoyo = new Tween(0, 10, 1).SetEase(linear).SetYoyo(true);
			yoyo.Update(1);
			Assert.Equal(7.5f, yoyo.Update(0.25f), 3);

			// SetLoops(1) replays once: at 1.5 seconds the value is 5, and it is complete at 2
			// seconds.
			var loop = new Tween(0, 10, 1).SetEase(linear).SetLoops(1);
			loop.Update(1);
			Assert.Equal(5, loop.Update(0.5f), 3);
			loop.Update(0.5f);
			Assert.True(loop.IsComplete());

			int starts = 0, completes = 0;
			// The 0.5-second delay holds 0. One second reaches 10, and the chained tween to 20
			// gives 15 and then 20. Later updates hold at 20, and start and complete fire once
			// each.
			var head = new Tween(0, 10, 1).SetEase(linear).SetDelay(0.5f).OnStart(() => starts++).OnComplete(() => completes++);
			head.Then(20, 1).SetEase(linear);
			Assert.Equal(0, head.Update(0.5f));
			Assert.Equal(10, head.Update(1), 3);
			Assert.Equal(15, head.Update(0.5f), 3);
			Assert.Equal(20, head.Update(0.5f), 3);
			Assert.True(head.IsComplete());
			Assert.Equal(20, head.Update(0.1f), 3);
			Assert.Equal(1, starts);
			Assert.Equal(1, completes);
		}

		[Fact]
		public void TimerEndsOnceAndRestartsWhenTheClockGoesBack()
		{
			var timer = new TimerState { total = 10 };
			int ends = 0;
			timer.onEnd.AddListener(t => ends++);
			var start = new DateTime(2020, 1, 1);
			timer.Start(start);
			// Updating past the end twice fires onEnd once. A clock set before the start restarts
			// the timer with the full 10 seconds.
			timer.Update(start.AddSeconds(11));
			timer.Update(start.AddSeconds(12));
			Assert.Equal(1, ends);
			timer.Update(start.AddSeconds(-5));
			Assert.Equal(10, timer.remaining);

			// Negative seconds show as 0:00. A TimeSpan shows as zero-padded days, hours, minutes
			// and seconds.
			Assert.Equal("0:00", TimeUtils.Format(-5));
			Assert.Equal("01 : 02 : 03 : 04", TimeUtils.FormatFromTimeSpan(new TimeSpan(1, 2, 3, 4)));
		}

		[Fact]
		public void SocketQueryTriesHostsInTurnAndWritesTheReplyBack()
		{
			// Port 0 picks a free port. The background task echoes the first datagram it gets
			// back, reversed.
			using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				int port = ((IPEndPoint)server.Client.LocalEndPoint).Port;
				Task.Run(() =>
				{
					var remote = new IPEndPoint(IPAddress.Any, 0);
					var got = server.Receive(ref remote);
					Array.Reverse(got);
					server.Send(got, got.Length, remote);
				});
				var data = new byte[] { 1, 2, 3 };
				bool? failed = null, answered = null;
				int thread = Thread.CurrentThread.ManagedThreadId, callbackThread = 0;
				int closed;
				// The failing query targets the port the disposed probe held.
				using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
					closed = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
				var failing = SocketQuery.Create(new[] { "127.0.0.1" }, closed, new byte[3], q => failed = q.success);
				// The first host can't be resolved, so success requires moving on to 127.0.0.1.
				// The reply is written back into data, which turns 1,2,3 into 3,2,1.
				var working = SocketQuery.Create(new[] { "host.invalid", "127.0.0.1" }, port, data, q => { answered = q.success; callbackThread = Thread.CurrentThread.ManagedThreadId; });
				foreach (var query in new[] { failing, working })
				{
					query.retries = 1;
					query.timeout = 1;
				}
				// Polls for up to 500 steps with a 10 ms sleep each. The callback thread is
				// compared with the test thread, so replies must be delivered during Engine.Step.
				for (int i = 0; i < 500 && (failed == null || answered == null); i++)
				{
					Engine.Step();
					Thread.Sleep(10);
				}
				Assert.False(failed.Value);
				Assert.True(answered.Value);
				Assert.Equal(new byte[] { 3, 2, 1 }, data);
				Assert.Equal(thread, callbackThread);
			}
		}
	}
}
