using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace App {
	// Loads the Tutorial scene over the current one and runs there, one at a time, the tutorials not yet complete
	public class TutorialLauncher : MonoBehaviour {

		public const string SCENE = "Tutorial";

		[Inject(false)]
		protected TutorialManager tutorials;
		[Inject(false)]
		protected Scenes scenes;

		// Next() is called on the next frame nothing runs, once the completed tutorials are loaded
		protected bool check;
		bool starting;

		protected virtual void Start () {
			Injector.Inject(this);
		}

		void Update () {
			if (!check || starting || !tutorials.isLoaded || IsRunning()) {
				return;
			}
			check = false;
			Next();
		}

		protected virtual void Next () {
		}

		protected bool IsRunning () {
			return tutorials.Current != null && tutorials.Current.Phase != StatePhase.Complete;
		}

		protected bool IsPending<T> () where T : TutorialState {
			var type = tutorials.GetByName(typeof(T).Name);
			return type != null && !type.isComplete;
		}

		protected bool Begin<T> () where T : TutorialState {
			if (!IsPending<T>()) {
				return false;
			}
			starting = true;
			scenes.Push(SCENE, OnSceneLoaded<T>, persistence: false);
			return true;
		}

		void OnSceneLoaded<T> (SceneResult result) where T : TutorialState {
			starting = false;
			var state = tutorials.Run<T>();
			if (state != null) {
				state.onExitComplete += OnExitComplete;
			}
		}

		void OnExitComplete (TutorialState state) {
			check = true;
		}
	}
}
