using UnityEngine;
using System;

namespace LorvaTor
{
	// Easy Animation System
	public class Tween
	{
		public static Easing.Method defaultEasing = Easing.QuintOut;

		public Tween next;

		public Easing.Method easing = defaultEasing;

		public float start;
		public float end;
		public float value;
		public float duration;
		public float delay;
		public float time;
		public float progress;
		public float loopDelay;
		public bool yoyo;

		public bool isStarted;
		public bool isRunning;

		// Callbacks
		private Action onComplete;
		private Action onStart;
		private Action<float> onUpdate;

		private int loopLeft;

		private bool isComplete;

		/// <summary>
		/// Reset also sets isRunning, so a new tween advances on its first Update without Play().
		/// </summary>
		public Tween( float start, float end, float duration )
		{
			Reset( start, end, duration );
		}

		public Tween()
		{
			Reset( 0, 0, 0 );
		}

		/// <summary>
		/// resetCallbacks is false for To, FromTo and Loop, so retargeting or looping keeps the
		/// registered callbacks.
		/// </summary>
		public Tween Reset( float start, float end, float duration, bool resetCallbacks = true )
		{
			this.start = start;
			this.end = end;
			this.duration = duration;

			delay = 0;
			time = 0;
			progress = 0;

			isComplete = false;
			isStarted = false;
			isRunning = true;

			if( resetCallbacks )
			{
				onComplete = null;
				onStart = null;
				onUpdate = null;
			}

			return this;
		}

		/// <summary>
		/// Equals to having a Mathf.Approximately in the calls for finished tweening
		/// </summary>
		public bool IsComplete()
		{
			// A chain counts as complete only when its last tween is.
			if( next != null )
				return next.IsComplete();
			
			return isComplete;
		}

		/// <summary>
		/// Changes target and duration of a tween
		/// </summary>
		/// <param name="end">Target value</param>
		/// <param name="duration">How long should the interpolation take</param>
		public Tween To( float end, float duration )
		{
			// Once started, the tween restarts from its current value, so retargeting mid-flight
			// does not jump back to the old start.
			return Reset( isStarted ? value : start, end, duration, false );
		}

		/// <summary>
		/// Changes start and end value and duration of a tween
		/// </summary>
		/// <param name="start">Starting value</param>
		/// <param name="end">Target value</param>
		/// <param name="duration">How long should the interpolation take</param>
		public Tween FromTo( float start, float end, float duration )
		{
			return Reset( start, end, duration, false );
		}

		public Tween Play()
		{
			isRunning = true;

			return this;
		}
		
		public Tween Pause()
		{
			isRunning = false;

			return this;
		}

		/// <summary>
		/// Update a tween call. Usually called every Update()
		/// </summary>
		/// <param name="dt">An amount to increase tween time</param>
		public float Update( float dt )
		{
			if( isComplete || !isRunning )
				return value;

			if( delay > 0 )
			{
				delay -= dt;
				return value;
			}

			// After this tween finishes, dt is forwarded to the chained tween and its value is
			// mirrored here. This tween completes when the chain does.
			if( progress >= 1 && next != null )
			{
				value = next.Update( dt );
				if( onUpdate != null )
					onUpdate( value );

				if( next.IsComplete() )
					Complete();

				return value;
			}

			time += dt;
			// Progress is clamped to 0..1. For example, time 0.6 with duration 0.5 gives 1. With
			// zero duration, any positive dt finishes on the first step.
			progress = Mathf.Clamp( time / duration, 0, 1 );
			value = Easing.Interpolate( start, end, progress, easing );

			// This is checked after the delay branch, so onStart fires on the first frame that
			// actually moves.
			if( !isStarted && progress > 0 )
			{
				isStarted = true;
				if( onStart != null ) onStart ();
			}

			if( onUpdate != null )
				 onUpdate( value );

			if( progress >= 1 )
			{
				// A negative loopLeft means endless looping. SetLoops(2) plays three times: 2
				// becomes 1, then 0, then it completes.
				if( loopLeft > 0 || loopLeft < 0 )
				{
					loopLeft--;

					if( next != null && loopLeft < 0 )
						Debug.LogWarning( "Chained tween is present and tween has infinite loops!" );

					Loop();
				}
				else if( next != null )
				{
					Next();
				}
				else
				{
					Complete();
				}
			}

			return value;
		}

		private void Next()
		{
			// The chained tween starts from where this one ended, so the value does not jump. It
			// first advances on the next Update.
			next.start = next.value = value;
		}

		/// <summary>
		/// Attach another tween to start when this tween has finished
		/// </summary>
		/// <returns>Next tween</returns>
		public Tween Then( float to, float duration )
		{
			if( next != null )
			{
				Debug.LogError( "Chained tween already present" );
				return next;
			}

			// The chained tween starts at this tween's end. It is returned so further Then calls
			// extend the chain from it.
			next = new Tween( end, to, duration );

			return next;
		}

		private void Loop()
		{
			// Yoyo swaps start and end on each loop, so the direction alternates.
			if( yoyo )
				Reset( end, start, duration, false );
			else
				Reset( start, end, duration, false );

			// The loop delay applies between loops only. Reset just cleared isStarted, so SetDelay
			// accepts it.
			if( loopDelay > 0 )
				SetDelay( loopDelay );
		}

		/// <summary>
		/// Completes a tween when requested, otherwise leaves it as it is
		/// </summary>
		public void Kill( bool complete = false )
		{
			if( complete )
				Complete();
		}

		/// <summary>
		/// Finishes a tween and invokes the complete callback
		/// </summary>
		public void Complete()
		{
			if( isComplete )
				return;

			isComplete = true;
			// Completing jumps straight to the end. With a chain, value becomes the last chained
			// tween's end.
			progress = 1;
			value = end;

			if( next != null )
			{
				next.Complete();
				value = next.value;
			}

			if( progress >= 1 && onComplete != null )
				onComplete();
		}

		/// <summary>
		/// Will delay the tween on start
		/// </summary>
		public Tween SetDelay( float seconds )
		{
			if( isStarted )
			{
				Debug.LogError( "Tween already started" );
				return this;
			}

			delay = seconds;

			return this;
		}

		public float Remaining()
		{
			// Ignores delay. time is not clamped, so an overshoot gives a negative result:
			// duration 1 and time 1.02 give -0.02.
			return duration-time;
		}

		public Tween SetLoops( int count, float delay = 0 )
		{
			loopLeft = count;
			loopDelay = delay;

			return this;
		}

		public Tween SetYoyo( int loopCount = -1, float loopDelay = 0 )
		{
			yoyo = true;
			SetLoops( loopCount, loopDelay );

			return this;
		}

		public Tween SetYoyo( bool enabled )
		{
			// Turning yoyo off stops looping only if yoyo was on. Turning it on with no loops set
			// makes it loop endlessly (-1).
			if( !enabled && yoyo )
				loopLeft = 0;

			yoyo = enabled;

			if( enabled && loopLeft == 0 )
				loopLeft = -1;
			
			return this;
		}

		/// <summary>
		/// Selects a behaviour on the value interpolation (defaultEasing is a default one)
		/// </summary>
		public Tween SetEase( Easing.Method method )
		{
			if( method == null )
				Debug.LogError( "Null method received" );
			
			easing = method;

			return this;
		}

		/// <summary>
		/// Same SetEase() with Dotween compatible enum
		/// </summary>
		public Tween SetEase(Easing.Ease easing)
		{
			SetEase( Easing.Get( easing ) );

			return this;
		}

		/// <summary>
		/// Same SetEase() with DOTween's own enum
		/// </summary>
		public Tween SetEase(DG.Tweening.Ease easing)
		{
			SetEase( Easing.Get( easing ) );

			return this;
		}

		public Tween OnStart( Action callback )
		{
			if( isStarted )
				Debug.LogWarning( "Tween already started" );

			onStart += callback;

			return this;
		}

		public Tween OnComplete( Action callback )
		{
			if( isComplete )
				Debug.LogWarning( "Tween already complete" );
			
			onComplete += callback;

			return this;
		}

		public Tween OnUpdate( Action<float> callback )
		{
			onUpdate += callback;

			return this;
		}
	}
}
