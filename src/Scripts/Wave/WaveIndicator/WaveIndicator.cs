/*
 * Marks a wave's spawn lane with a clickable indicator that follows the lane input, fills its
 * gauge from the wave spawner's progress each frame and pops every 3 seconds. Clicking takes two
 * steps: the first raises onSelect and arms confirmation, and the second raises onConfirm and
 * hides, after which the object destroys itself. While the pop animations run, isVisible and
 * inTransition hold off clicks.
 */
using System;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using Sound;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App
{
	[RequireComponent(typeof(FollowObject))]
	public class WaveIndicator : MonoBehaviour
	{
		#region Event
		public class Event : UnityEvent<WaveIndicator>
		{
		}
		#endregion

		[ReadOnly]
		public int waveIndex = -1;
		public Image icon;
		public Image arrow;
		public CircularGauge gauge;
		public FollowObject follow;

		[Header("Events")]
		public Event onSelect = new Event();
		public Event onConfirm = new Event();

		[ReadOnly]
		public WaveInput input;
		[ReadOnly]
		public float value; // [0, 1]

		[ReadOnly]
		public Wave wave;
		[ReadOnly]
		public bool isConfirming;
		[ReadOnly]
		public bool isLocked;

		[Header("Audio")]

		public AudioClip showSound;
		public AudioClip confirmSound;
		public AudioClip selectedSound;

		[Inject(false)]
		GameSound sound;
		[Inject(false)]
		Gameplay gameplay;

		bool isVisible; // forced visibility, this is not needed by the animation system
		bool inTransition;
		RectOffset offsetPadding;
		RectOffset topCornersOffsetPadding;

		void Start()
		{
			// Injection runs before Show, which plays a sound through the injected GameSound.
			Injector.Inject(this);
			Show();
			offsetPadding = follow.offsetPadding;
			// The same padding with 80 more at the top, used when the target sits near a top
			// corner.
			topCornersOffsetPadding = new RectOffset(offsetPadding.left, offsetPadding.right, offsetPadding.top + 80, offsetPadding.bottom);
			Pop();
		}

		void Pop()
		{
			Animations.feedback.PopScale(transform, 0.5f, 1.3f);

			Animations.DelayCallTo(Pop, 3f, transform); // Every 3 seconds, pop animation.
		}

		void Update()
		{
			var worldPosition = Camera.main.WorldToViewportPoint(follow.target.position);

			// move indicator so text is  not hidden by UI
			if (worldPosition.y > 0.8f)
			{
				if (worldPosition.x < 0.3f || worldPosition.x > 0.8f)
				{
					follow.offsetPadding = topCornersOffsetPadding;
				}
				else
				{
					follow.offsetPadding = offsetPadding;
				}
			}
			else
			{
				follow.offsetPadding = offsetPadding;
			}

			UpdateTimer();
		}

		void UpdateTimer()
		{
			value = gameplay.waveSpawner.Progress();
			gauge.Fill(value);
		}

		/**
		 * Must be called after this component has started
		 */
		public void Init(WaveInput input)
		{
			this.input = input;
			gauge.Value = value = 0;
			follow.target = input.lane.input.transform;
		}

		// this can be called in runtime
		public bool IsFirstWave()
		{
			return waveIndex == 0; // -1:doesnt-start, 0:in-this-wave, 1:next-wave
		}

		public void Click()
		{
			// Clicks are ignored while the component is disabled, hidden or mid pop animation.
			if (!enabled || inTransition || !isVisible)
			{
				return;
			}

			// The second click confirms; the flag resets before onConfirm, so listeners see the
			// indicator as no longer confirming.
			if (isConfirming)
			{
				isConfirming = false;
				sound.PlayAndLock(confirmSound, gameObject, 1f, null, 0.7f);
				onConfirm.Invoke(this);
				Hide();
				return;
			}

			isConfirming = true;
			sound.Play(selectedSound, gameObject);

			Animations.feedback.Bloop(transform, 0.25f, 1.1f, 1f);
			onSelect.Invoke(this);
		}

		public void Show()
		{
			if (isVisible)
			{
				return;
			}

			isVisible = true;
			inTransition = true;
			Animations.pop.PopIn(transform, 0.3f, 1f, 0)
				.OnComplete(ShowComplete);
			sound.Play(showSound, gameObject);
		}

		void ShowComplete()
		{
			inTransition = false;
		}

		public void Hide()
		{
			if (!isVisible)
			{
				return;
			}

			isVisible = false;
			inTransition = true;
			Animations.pop.PopOut(transform, 0.3f)
				.OnComplete(HideComplete);

			sound.PlayAndLock(confirmSound, gameObject, 1f, null, 0.7f);
		}

		void HideComplete()
		{
			inTransition = false;
			// The indicator is single use: once hidden it destroys itself rather than waiting to
			// be shown again.
			Destroy(gameObject);
		}
	}
}
