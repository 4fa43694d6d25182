/*
 * Pauses the game while this scene is up: Start saves the time scale and sets it to zero, and
 * Remove restores it and removes the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


using LorvaTor;
using LorvaTor.Injection;
using App;

namespace UI {
	public class Synchronize : SceneController {

		public const string SCENE = "Synchronize";

		public Text message;
		public I2.Loc.Localize localize;
		public CanvasGroup messageContainer;
		public Image loader;

		private float currentTimeScale = 1;

		#region Unity
		protected override void Start () {
			base.Start();

			currentTimeScale = Time.timeScale;

			Time.timeScale = 0;

			messageContainer.alpha = 0;
			// SetUpdate(true) runs the tween on unscaled time, so it still plays while the time
			// scale is zero.
			Animations.fade.FadeIn(messageContainer, 0.8f, Ease.OutQuint, 1f, 0f)
				.SetUpdate(true)
				.SetDelay(1.5f);

			AnimateLoader();
		}
		#endregion

		public void Remove(){
			Time.timeScale = currentTimeScale;
			scenes.Remove(Synchronize.SCENE);
		}
		
		#region Private
		void AnimateLoader(){
			// Each completed quarter turn calls this method again, so the loader keeps turning
			// indefinitely.
			loader.transform.DOLocalRotate(new Vector3(0,0,-90),2, RotateMode.LocalAxisAdd)
				.SetEase(Ease.OutBounce)
				.OnComplete(AnimateLoader)
				.SetUpdate(true);
		}

		#endregion
	
	}
}
