using UnityEngine;
using System;

namespace LorvaTor
{
	// Can simply show/hide setting active state of a gameObject
	// Designed to be a supported for different methods (animated, fading, etc...)
	public class Visibility : MonoBehaviour
	{
		public bool disableWhenHidden = true;
		public bool showOnStart = true;
		public bool hideOnStart;

		public Action onShow;
		public Action onHide;

		public Action onShowComplete;
		public Action onHideComplete; // invokes when gameObject is deactivated

		public bool waitHideToShow; // if Hide() is called, won't call Show() until method completes

		[ReadOnly]
		public bool isVisible;

		[ReadOnly]
		public bool isShowing;

		[ReadOnly]
		public bool isHiding;

		[HideInInspector]
		public bool showWhenHidden;

		protected bool isStarted;
		protected float hideIn;
		protected float showIn;

		protected Action<Action> showTransition;
		protected Action<Action> hideTransition;

		protected virtual void Start()
		{
			isStarted = true;

			if( showOnStart )
			{
				Show();

			}
			else if( hideOnStart )
			{
				// isVisible is forced true so Hide does not return early and the full hide path
				// runs.
				isVisible = true;
				Hide();
			}
			else if( !isVisible )
			{
				// With neither start flag set, an object that is not visible is only deactivated,
				// and no callbacks fire.
				if( disableWhenHidden )
					gameObject.SetActive( false );
			}
		}

		protected virtual void Update()
		{
			// Only one timer is pending at a time, because setting either one clears the other.
			if( showIn > 0 )
			{
				showIn -= Time.deltaTime;
				if( showIn <= 0 )
					Show();
			}
			else if( hideIn > 0 )
			{
				hideIn -= Time.deltaTime;
				if( hideIn <= 0 )
					Hide();
			}
		}

		// Can be used to override default transitions completely
		// May be useful to split into Setter to prevent unknown usage
		public void SetTransitions( Action<Action> show, Action<Action> hide )
		{
			showTransition = show;
			hideTransition = hide;
		}

		// Wrapper for ui button bool set
		public void Set( bool visible )
		{
			if( visible )
				Show();
			else Hide();
		}
			
		public virtual void Show()
		{
			hideIn = 0;
			showIn = 0;

			gameObject.SetActive( true );

			// Before Start, Show only records the request; Start performs it. The object is
			// activated so that Start can run.
			if( !isStarted ) // Force-call onShow
			{
				showOnStart = true;

				hideOnStart = false; // Not matter which state it was in, we're showing it now
				return;
			}

			// With waitHideToShow, a Show during a hide is deferred until HideComplete.
			if( isHiding && waitHideToShow )
			{
				showWhenHidden = true;
				return;

			}
			else if( isVisible )
			{
				return;
			}

			isVisible = true;
			isHiding = false;

			if( !isShowing )
			{
				isShowing = true;

				if( onShow != null )
					onShow ();

				StartShow();
			}
		}

		public virtual void ShowIn( float seconds )
		{
			showIn = seconds;
			hideIn = 0;

			// Update does not run on an inactive object, so a separate delayed call is scheduled.
			// It is skipped if the object is destroyed or a later Show/Hide cleared showIn.
			if( showIn <= 0 )
				Show();
			else if( !gameObject.activeInHierarchy )
				Delay.DelayCallTo( () => { if( this != null && showIn > 0 ) Show(); }, seconds, null ).SetUpdate( false );
		}

		protected virtual void StartShow()
		{
			if( showTransition != null )
			{
				showTransition( ShowComplete );
				return;
			}

			ShowComplete();
		}

		public virtual void ShowComplete()
		{
			if( onShowComplete != null )
				onShowComplete();

			isShowing = false;
		}

		public virtual void Hide()
		{
			hideIn = 0;
			showIn = 0;

			if( !isStarted ) // Force-call onHide
			{
				hideOnStart = true;

				showOnStart = false; // Not matter which state it was in, we're hiding it now
				return;
			}

			if( !isVisible )
				return;

			isVisible = false;
			isShowing = false;

			if( !isHiding )
			{
				isHiding = true;

				if( onHide != null )
					onHide();

				StartHide();
			}
		}

		public virtual void ForceHide()
		{
			// These flags are reset so Hide runs in full even when already hidden or mid-hide.
			isVisible = true;
			isHiding = false;

			Hide();
		}

		public virtual void HideIn( float seconds )
		{
			hideIn = seconds;
			showIn = 0;

			if( hideIn <= 0 )
				Hide();
		}

		public virtual void Instant( bool visible )
		{
			// Skips onShow/onHide and any transition, but still fires the completion callbacks.
			isVisible = visible;

			if( visible )
			{
				gameObject.SetActive( true );
				ShowComplete();
			}
			else
				HideComplete();
		}

		protected virtual void StartHide()
		{
			if( hideTransition != null )
			{
				hideTransition( HideComplete );
				return;
			}

			HideComplete();
		}

		public virtual void HideComplete()
		{
			isHiding = false;

			if( disableWhenHidden )
				gameObject.SetActive( false );

			if( onHideComplete != null )
				onHideComplete();

			if( showWhenHidden )
			{
				// The flag is cleared before Show so that this path runs once per request.
				showWhenHidden = false;
				Show();
			}
		}

		public void HideAndShow()
		{
			if( isVisible )
			{
				showWhenHidden = true;
				Hide();
			}
			else
			{
				Show();
			}
		}
	}
}
