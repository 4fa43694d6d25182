/*
 * Animated tutorial dialog with a character face, a speech bubble showing a localization term and
 * an optional button, all tweened in unscaled time so it also runs while the game is paused.
 * Show(string) sets the term and pops in the bubble and face. Show(List) stores a message sequence
 * that Next walks through by index, hiding the box after the last message. A bubble already on
 * screen is first scaled out and then shown again with the new term. The whole object is
 * deactivated only after both the face and the bubble have finished hiding.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.UI;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	public class DialogBox : MonoBehaviour
	{
		

		/// <summary>
		/// Mesage
		/// </summary>
		[HeaderAttribute("Components")]
		public I2.Loc.Localize text;
	
		/// <summary>
		/// Button
		/// </summary>
		public Button button;

		/// <summary>
		/// Speech bubble
		/// </summary>
		public RectTransform bubble;
		
		/// <summary>
		/// Character face
		/// </summary>
		public RectTransform character;



		public class DialogData
		{
			public string locale;
			public bool showButton;
		}



		[ReadOnly]
		public bool isVisible;



		[Inject(false)]
		private App.Localization localization;

		public int messageIndex;

		/// <summary>
		/// Sequence of messages
		/// </summary>
		private List<string> messages;
		
		private string locale;
		

		private float scale;
		private float buttonScale;

		private float hideLockedFor;
		
		private DialogData pending;
		private Action OnPending;

		private bool showButton;
		private bool isCharacterVisible;
		private bool isBubbleVisible;
		private bool isBubbleHiding;
		private bool showBubbleWhenHidden;
		

		[HeaderAttribute("Events")]
		public UnityEvent OnChange = new UnityEvent();
		public UnityEvent OnHide = new UnityEvent();
		public UnityEvent OnBubbleClick = new UnityEvent();

		private bool messagesShowButton = true;





		private void Awake()
		{
			// The editor's uniform scale is the target of the face pop-in, which tweens from zero
			// up to this value.
			scale = transform.localScale.x;

			// The button's editor scale is kept as its show target, then zeroed so the button
			// starts hidden.
			buttonScale = button.transform.localScale.x;
			button.GetComponent<RectTransform>().localScale = Vector3.zero;
			
			button.onClick.AddListener(OnClick);
			bubble.GetComponent<PointerListener>().onClick.AddListener(OnBubbleClick.Invoke);
		}

		private void Start()
		{
			Injector.Inject(this);

			// Stays inactive until Show activates it.
			gameObject.SetActive(false);
		}


		void Update()
		{
			// Counts down in unscaled time, so the TryNext debounce also runs out while the game
			// is paused.
			if(hideLockedFor > 0)
			{
				hideLockedFor -= Time.unscaledDeltaTime;
			}
		}



		private void OnClick()
		{
			TryNext();
		}




		

		/// <summary>
		/// Display a message
		/// </summary>
		public void Show(string text, bool showButton = false)
		{
			// A visible or still-hiding bubble is hidden first, and BubbleHidden shows it again
			// with the new term.
			showBubbleWhenHidden = isBubbleVisible || isBubbleHiding;
			if(showBubbleWhenHidden)
			{
				HideBubble();
			}


			isVisible = true;
			locale = text;
			this.showButton = showButton;

			gameObject.SetActive(true);
			
			bubble.gameObject.SetActive(true);
			character.gameObject.SetActive(true);


			// If Awake captured a scale of zero or less, no tween runs and OnChange is not raised.
			if(scale <= 0)
			{
				// Not ready yet..
				return;
			}


			// While the bubble is scaling out, BubbleHidden shows it again because
			// showBubbleWhenHidden was set above.
			if( ! isBubbleHiding)
			{
				ShowBubble();
			}
			
			ShowFace();

			OnChange.Invoke();
		}
		


		public void Hide()
		{
			isVisible = false;

			// Clears any pending reshow, so a bubble that is mid-hide stays hidden.
			showBubbleWhenHidden = false;
			HideBubble();
			HideButton();
			HideFace();

			OnHide.Invoke();
		}




		/// <summary>
		/// Adds 2 or more messages which if shown in sequence
		/// Show()/Next() must be called from here
		/// </summary>
		public void Show(List<string> messages, bool showButton = true)
		{
			this.messages = messages;
			messagesShowButton = showButton;

			// Next increments before reading, so the sequence starts at index 0, and an empty list
			// hides the box at once.
			messageIndex = -1;

			Next();
		}

		public int MessagesCount()
		{
			if(messages == null){ return 0; }

			return messages.Count;
		}




		public bool TryNext()
		{
			if(hideLockedFor > 0)
			{
				return false;
			}
			// Further clicks are ignored for 0.6 s of unscaled time, so one click cannot skip
			// several messages; an ignored call returns false.
			hideLockedFor = .6f;
			
			
			if(messages != null)
			{
				Next();
			}
			else
			{
				Hide();
			}

			return true;
		}



		/// <summary>
		/// Next message after first Show()
		/// </summary>
		public void Next()
		{
			messageIndex ++;
			
			// Example: with 3 messages, calls reach indexes 0, 1 and 2; the fourth call sets index
			// 3, which fails HasNext and hides the box.
			if( ! HasNext())
			{
				messages = null;
				Hide();
				return;
			}


			Show(messages[messageIndex], messagesShowButton);
		}


		/// <summary>
		/// Is there next message after Next()?
		/// </summary>
		public bool HasNext()
		{
			if(messages == null){ return false; }

			// Tests the already incremented index, so it tells whether messageIndex points at a
			// valid message.
			return messageIndex < messages.Count;
		}





		/// <summary>
		/// Animate "character" object to visible state
		/// </summary>
		protected void ShowFace()
		{
			if(isCharacterVisible){ return; }
			isCharacterVisible = true;

			// Kills a running hide tween so its OnComplete cannot deactivate the face that is now
			// being shown.
			character.DOKill(false);
			character.localScale = Vector3.zero;

			character
				.DOScale(scale, .35f)
				.SetUpdate(true)
				.SetEase(Ease.OutBack);
		}

		/// <summary>
		/// Animate "character" off
		/// </summary>
		protected void HideFace()
		{
			if( ! isCharacterVisible){ return; }
			isCharacterVisible = false;
			
			character.DOKill(false);
			
			character
				.DOScale(0, .35f)
				.SetUpdate(true)
				.SetEase(Ease.InBack)
				.OnComplete(OnFaceHidden);
		}

		protected void OnFaceHidden()
		{
			character.gameObject.SetActive(false);
			
			// The root object is deactivated only when the bubble is not visible either.
			if(AllHidden())
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Character and speech bubble are not visible anymore
		/// </summary>
		public bool AllHidden()
		{
			if(isCharacterVisible){ return false; }
			if(isBubbleVisible){ return false; }

			// All hidden
			return true;
		}


		



		/// <summary>
		/// Animate "speech bubble" to visible
		/// </summary>
		protected void ShowBubble()
		{
			// The term is applied before the visibility check, so a bubble that is already visible
			// changes its text in place.
			text.SetTerm(locale);

			if(isBubbleVisible){ return; }
			isBubbleVisible = true;
			
			var delay = 0f;
			if( ! isCharacterVisible)
			{
				// When the face is not shown yet, the text fades in 0.3 s later, together with the
				// face pop-in.
				delay = .3f;
			}

			// Show text
			text.GetComponent<Text>()
				.DOFade(1, .3f)
				.SetDelay(delay)
				.SetUpdate(true)
				.SetEase(Ease.InOutQuint);
	
			bubble.PopFadeIn(.28f, .8f, 1, Ease.OutBack)
				.OnComplete(BubbleShown);

			
			if( ! showButton)
			{
				HideButton();
			}
		}

		protected void BubbleShown()
		{
			// Skipped when the bubble was hidden before its pop-in finished, so no button appears
			// on a hiding bubble.
			if( ! isBubbleVisible){ return; }

			if(showButton)
			{
				ShowButton();
			}
		}

		public void HideBubble()
		{
			if( ! isBubbleVisible){ return; }
			isBubbleVisible = false;
			// Marks the hide as in progress, so Show waits for BubbleHidden instead of popping the
			// bubble in at once.
			isBubbleHiding = true;

			HideButton();
			
			// Hide text
			text.GetComponent<Text>()
				.DOFade(0, .2f)
				.SetUpdate(true)
				.SetEase(Ease.OutQuint);


			// Stops the pop-in tween so its BubbleShown callback does not run.
			bubble.DOKill(false);

			bubble
				.DOScale(0, .25f)
				.SetUpdate(true)
				.SetEase(Ease.InQuint)
				.OnComplete(BubbleHidden);
		}

		
		/// <summary>
		/// Bubble visual hide is complete
		/// </summary>
		protected void BubbleHidden()
		{
			isBubbleHiding = false;

			if(showBubbleWhenHidden)
			{
				showBubbleWhenHidden = false;
				ShowBubble();
			}
			else
			{
				bubble.gameObject.SetActive(false);
			}
		}



		/// <summary>
		/// Show "ok" button
		/// </summary>
		public void ShowButton()
		{
			showButton = true;

			button.gameObject.SetActive(true);
			
			button
				.GetComponent<RectTransform>()
				.DOScale(buttonScale, .2f)
				.SetUpdate(true)
				.SetEase(Ease.OutQuint);
		}

		public void HideButton()
		{
			showButton = false;

			button
				.GetComponent<RectTransform>()
				.DOScale(0, .2f)
				.SetUpdate(true)
				.SetEase(Ease.OutQuint)
				.OnComplete(()=>{ button.gameObject.SetActive(false); });
		}



		public void SetInteractable(bool interactable)
		{
			bubble.GetComponent<Image>().raycastTarget = interactable;
			// When not interactive, neither the bubble nor the button receives raycasts, so clicks
			// reach whatever lies behind them.
			button.interactable = button.GetComponent<Image>().raycastTarget = interactable;
		}

	}
}
