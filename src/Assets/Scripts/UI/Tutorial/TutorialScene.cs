/*
 * Tutorial overlay scene that registers itself with the injector and drives the dialog, a 2D
 * spotlight, 3D lights and a full-screen overlay button. Lock shows the overlay to block input. An
 * interactive lock instead waits for one click anywhere or one click on a trigger button, then
 * restores the earlier lock state and runs a callback. Only one interactive lock can be active at
 * a time, and a trigger button can follow a world transform every frame.
 */
using System;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	public class TutorialScene : BaseScene
	{



		[HeaderAttribute("Tutorial Overlay")]
		public DialogBox dialog;
		[Tooltip("Big overlay button that either block all interactions or listen for any interaction")]
		public PointerListener overlayButton;


		[Header("Triggers")]
		public Button trigger_box;
		public Button trigger_wide;
		public Button trigger_big;

		[HeaderAttribute("Training tutorial")]
		public Transform waveInputAnchor;
		[Tooltip("3D Arrow")]
		public TutorialArrow arrow;

		[HeaderAttribute("Hero tutorial")]
		public Transform heroMoveLevel1;
		public Transform heroMoveLevel2;


		[HeaderAttribute("LevelSelect tutorial")]
		public CanvasGroup levelSelectDemo;


		[HeaderAttribute("2D spotlight")]
		public TutorialSpot spot;


		[HeaderAttribute("3D lights")]
		public TutorialLights lights;





		[HeaderAttribute("Events")]
		public BoolEvent onLock = new BoolEvent();
		[Serializable]
		public class BoolEvent : UnityEvent<bool>{}



		private Transform tempTarget;
		private UnityAction clickCallback;
		private UnityAction triggerCallback;
		private Button trigger;
		private Transform triggerTarget;
		private bool isLocked;
		private bool isInInteractiveLock;
		private bool wasLocked;








		protected override void Start()
		{
			base.Start();

			// Binding lets objects with an injected TutorialScene field, such as TutorialState,
			// resolve this instance.
			Injector.Bind<TutorialScene>(this);
		}

		protected override void OnDestroy()
		{
			Injector.Unbind<TutorialScene>();

			// With spot cleared, HideAll and HideSpotlight return early when called after
			// destruction.
			spot = null;
			dialog = null;

			base.OnDestroy();
		}




		/// <summary>
		/// Lock the UI
		/// </summary>
		public void Lock(bool locked)
		{
			// Plain locking is refused while a click-anywhere or trigger wait owns the overlay.
			if(isInInteractiveLock)
			{
				Debug.LogError("Interactive lock active (Trigger or click anywhere)");
				return;
			}
			
			if(isLocked == locked){return;}
			isLocked = locked;
			
			// Unlocking keeps the overlay up while a click callback or a trigger is still pending.
			if(!locked)
			{
				if(clickCallback != null){ return; }
				if(trigger != null){ return; }
			}

			overlayButton.gameObject.SetActive(locked);

			onLock.Invoke(locked);
		}




		void Update()
		{
			if(trigger != null)
			{
				UpdateTriggerPosition();
			}
		}


		/// <summary>
		/// Hide/cancel all tutorial elements
		/// </summary>
		public void HideAll()
		{
			if(spot == null) return;

			HideSpotlight();
			dialog.Hide();
		}




		/// <summary>
		/// Move 2D spotlight to a target
		/// </summary>
		public Tweener Spotlight2D(Transform target, float scale = 1f, float moveTime = .8f)
		{
			return spot.Show(target, scale, moveTime, false);
		}

		public Tweener SpotlightOn(Transform target, float scale = 1f, Light sceneLight = null, float moveTime = .8f)
		{
			lights.Show(target, sceneLight);

			// Unlike Spotlight2D, this also shows the 3D lights on the target and passes true as
			// the last argument to the spot.
			return spot.Show(target, scale, moveTime, true);
		}



		/// <summary>
		/// Use target transform with Spotlight2D() to show spot on some position
		/// </summary>
		public Transform GetSpotTarget(Vector3 position)
		{
			// One shared transform is created on first use and moved on each call, so every caller
			// gets the same object.
			if(tempTarget == null)
			{
				tempTarget = new GameObject().transform;
				
			}
			tempTarget.transform.position = position;
			
			return tempTarget;
		}


		/// <summary>
		/// Hide active 2D spotlight
		/// </summary>
		public Tweener HideSpotlight()
		{
			if(spot == null){ return null; }

			if(lights != null)
			{
				lights.Hide();
			}

			return spot.Hide();
		}





		/// <summary>
		/// Lock the UI until some action is finished
		/// Use ClickAnywehre() or SetTrigger() to end initeractive lock
		/// </summary>
		private bool StartInteractiveLock()
		{
			if(clickCallback != null)
			{
				Debug.LogError("ClickAnywhere() was already listening");
				return false;
			}

			
			if(trigger != null)
			{
				Debug.LogError("Trigger button was still active");
				return false;
			}

			// The lock state from before the wait is saved so EndInteractiveLock can restore it;
			// unlocked before means unlocked after.
			wasLocked = isLocked;
			Lock(true);

			isInInteractiveLock = true;
			// Set directly because Lock returns early when the scene is already locked.
			overlayButton.gameObject.SetActive(true);

			return true;
		}

		/// <summary>
		/// End of interactive lock
		/// </summary>
		private void EndInteractiveLock()
		{
			// Cleared first so Lock is not refused by its own interactive-lock check.
			isInInteractiveLock = false;

			Lock(wasLocked);
			overlayButton.gameObject.SetActive(isLocked);
		}




		/// <summary>
		/// Listens for any click on the screen (also locks the screen while it's listening)
		/// </summary>
		public void ClickAnywhere(UnityAction callback)
		{
			StartInteractiveLock();

			clickCallback = callback;
			// Removes every listener on the overlay, so only OnClickAnywhere reacts to the next
			// click.
			overlayButton.onClick.RemoveAllListeners();
			overlayButton.onClick.AddListener(OnClickAnywhere);
		}

		private void OnClickAnywhere()
		{
			// The callback is copied and cleared before it runs, so it can start a new
			// ClickAnywhere itself.
			var callback = clickCallback;
			ClearClickAnywhere();

			if(callback != null)
			{
				callback.Invoke();
			}
		}

		private void ClearClickAnywhere()
		{
			if(clickCallback == null) return;
			clickCallback = null;

			overlayButton.onClick.RemoveListener(OnClickAnywhere);
			EndInteractiveLock();
		}





		/// <param name="button">Button anywhere</param>
		/// <param name="target">Optional target for button. Follows the transform</param>
		public Button SetTrigger(Button button, UnityAction callback, Transform target = null)
		{
			StartInteractiveLock();

			trigger = button;
			triggerCallback = callback;
			triggerTarget = target;

			trigger.gameObject.SetActive(true);
			overlayButton.gameObject.SetActive(true);

			// Places the trigger at once; Update keeps it on the target after that.
			UpdateTriggerPosition();


			trigger.onClick.AddListener(OnTriggerClick);

			return trigger;
		}

		private void UpdateTriggerPosition()
		{
			if(triggerTarget == null) return;

			trigger.transform.position = triggerTarget.position;
		}
		

		private void OnTriggerClick()
		{
			var callback = triggerCallback;
			// The trigger is cleared before the lock ends, so Lock(false) is not held back by a
			// pending trigger.
			ClearTrigger();
			EndInteractiveLock();

			if(callback != null)
			{
				callback.Invoke();
			}
		}
		
		protected void ClearTrigger()
		{
			if(trigger == null) return;

			trigger.onClick.RemoveAllListeners();
			trigger.gameObject.SetActive(false);

			trigger = null;
			triggerCallback = null;
		}



		
	}
}
