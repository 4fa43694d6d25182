/*
 * Countdown that uses -1 in _elapsed to mean stopped: after Start, the owner must feed frame time
 * to Update, and the callback fires once when elapsed passes duration, then the timer stops.
 */
using UnityEngine;
using System;

namespace App
{
	// Countdown Class
	public class Timer
	{
		public float duration ;

		private float _elapsed = -1;

		public Action callback ;

		public Timer (float duration = 1 , Action callback  = null)
		{
			this.duration = duration;
			this.callback = callback;
		}

		public float elapsed
		{
			get
			{
				return _elapsed;
			}
		}


		public void Start ()
		{
			_elapsed = 0;
		}

		public void Stop ()
		{
			_elapsed = -1;
		}

		public bool isRunning ()
		{
			return _elapsed != -1;
		}

		public void Update (float deltaTime)
		{
			if (_elapsed == -1)
			{
				return;
			}

			_elapsed += deltaTime;
			// Strictly greater: with duration 1 and steps of 0.5, the callback fires on the third
			// step (1.5), not the second (1.0).
			if (_elapsed > duration)
			{
				Stop();
				if (callback != null)
				{
					callback();
				}
			}
		}
	}
}
