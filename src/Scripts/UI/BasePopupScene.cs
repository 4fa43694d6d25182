/*
 * Base for popup scenes: it plugs its own show and hide animations into the visibility controller
 * and closes the popup on an overlay click or escape. Showing animates the background and
 * container, or only pops the container in when there is no background, and then reports
 * ShowComplete. Close is ignored until that show has finished, and hiding reports HideComplete
 * shortly after the out animation ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using App;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using DG.Tweening;

namespace UI
{
	public class BasePopupScene : SceneController
	{
		public Transform container;
		public PopupBackground background;
		public PopupWindow window;
		
		[Inject(false)] protected GameData gameData;

		[Header("Popup Scene")]
		public bool overlayClickHides = true;

		bool readyToHide;

		protected override void Awake(){
			base.Awake();
			
			visibility.disableWhenHidden = true;
			
			visibility.SetTransitions(ShowTransition, HideTransition);

			visibility.onShow += OnShow;
			visibility.onShowComplete += OnShowComplete;
			visibility.onHide += OnHide;

			if(background!=null) {
				// When no window is assigned, it is taken from the background's window object.
				if(window==null && background.window!=null) window = background.window.GetComponent<PopupWindow>();

				if(background.overlay!=null)
					background.overlay.GetComponent<Button>().onClick.AddListener(OnOverlayClick);
			}

		}

		protected virtual void OnOverlayClick( ) {
			if(!overlayClickHides) return;

			Close();
		}
		
		public virtual void Close(){
			// readyToHide is set only in OnShowComplete and cleared when hiding starts, so closing
			// during the show animation or closing twice does nothing.
			if(!readyToHide) return;
			
			visibility.Hide();
		}

		protected virtual void ShowTransition( Action onComplete ) {
			gameObject.SetActive(true);

			if( background != null ) {
				background.AnimateIn( container, PopupBackground.BASE_TIMING, PopupBackground.OVERLAY_FADE_IN ).OnComplete( visibility.ShowComplete );
			}else if(container != null) {
				Animations.pop.PopFadeIn(container, 0.15f, 0.9f, -1f, Ease.OutQuint, 1f).OnComplete( visibility.ShowComplete );
			}
		}
		protected virtual void OnShow( ) {
			
		}
		protected virtual void OnShowComplete( ) {
			readyToHide = true;
		}
		protected virtual void HideTransition( Action onComplete ) {
			readyToHide = false;
			if( background != null ) {
				background.AnimateOut( container, PopupBackground.BASE_FAST_TIMING ).OnComplete( HideTweenComplete );
			}else if(container != null) {
				Animations.pop.PopFadeOut(container, 0.22f, 0.9f, Ease.InQuint, 0f).OnComplete( HideTweenComplete );
			}
		}

		void HideTweenComplete(){
			// HideComplete runs through a 0.01 s delayed call tied to this transform, not directly
			// from the tween callback.
			Delay.DelayCallTo(visibility.HideComplete, 0.01f, transform);
		}

		protected virtual void OnHide( ) {
			
		}
		
		public override void Escape(){
			Close();
		}
	}
}
