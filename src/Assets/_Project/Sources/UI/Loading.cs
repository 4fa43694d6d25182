/*
 * Loading screen scene that follows a ScenePromise, with progress driving the counter. On
 * completion it hides only after the counter's tween ends and the loaded scene's controller
 * finishes any pending operations. It destroys itself once hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LorvaTor;
using static LorvaTor.Scenes;

namespace UI {
	public class Loading : SceneController, IPreloader {
		public const string SCENE = "Loading";
		public ScenePromise loadingScene;
		public LoadingCounter counter;

		/// <summary>
		/// Holds the completed result so the deferred tween and operations callbacks can reach it.
		/// </summary>
		private SceneResult lastResult;

		protected override void Awake ()
		{
			base.Awake ();
			unloadWhenHidden = true;
		}

		IEnumerator Test () {
			int i = 0;
			while (i <100) {
				yield return new WaitForSeconds (0.1f);
				OnProgress (i / 100.0f);
				i += 2;
			}
		}

		public void Init(ScenePromise promise)
		{
			loadingScene = promise;
			promise.onProgress += OnProgress;
			promise.onComplete += OnComplete;
		}
		
		private void OnProgress (float progress)
		{
			progress = Mathf.Clamp (progress, 0, 1);
			counter.value = progress;
		}

		void OnComplete(SceneResult result)
		{
			lastResult = result;

			// While the counter still animates, completion is deferred: OnTweenComplete re-runs
			// this method with the stored result once the tween ends.
			if (counter.isTweening) {
				counter.tween.OnComplete (OnTweenComplete);
				return;
			}

			if (result.controller != null && result.controller.hasOperations) {
				result.controller.onOperationsComplete.AddListener (OnOperationsComplete);
			} else {
				visibility.Hide ();
			}

		}

		private void OnTweenComplete ()
		{
			OnComplete (lastResult);
		}
		
		private void OnOperationsComplete ()
		{
			if (lastResult == null)
				return;
			
			lastResult.controller.onOperationsComplete.RemoveListener (OnOperationsComplete);
			visibility.Hide ();
		}

		protected override void OnHideComplete ()
		{
			Destroy(gameObject);
			base.OnHideComplete ();
		}
	}
}
