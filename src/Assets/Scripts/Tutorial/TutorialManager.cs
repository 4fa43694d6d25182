/*
 * Keeps the tutorial definitions, runs each tutorial as a state of a state machine and saves which
 * ones are finished. The state class is found by name: a TutorialType named X runs the class
 * App.X, which is created by reflection and initialised with that type. Load resets every type and
 * restores isComplete from the saved list of ids. When a running tutorial completes, its id is
 * appended to that list and saved.
 */
using UnityEngine;
using LorvaTor;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UI;

namespace App {
	public class TutorialManager : BaseManager {

		[System.Serializable]
		public class TutorialEvent : UnityEngine.Events.UnityEvent<TutorialState> { }

		[System.Serializable]
		public class SaveState {
			public string version = "1.0";
			public List<string> completed = new List<string>();
		}

		public const string STORAGE_KEY = "TutorialManager";

		SaveState saveState;

		[System.NonSerialized]
		public StateMachine<TutorialState> states = new StateMachine<TutorialState>();

		public List<TutorialType> types = new List<TutorialType>();

		/// <summary>
		/// Built in Awake as a lookup from id to type. Types without an id are logged and left out,
		/// and a later duplicate id replaces the earlier one.
		/// </summary>
		protected Dictionary<string, TutorialType> map = new Dictionary<string, TutorialType>();

		protected int currentIndex = -1;

		[Header("Events")]
		public TutorialEvent onTutorial = new TutorialEvent();

		public TutorialState Current {
			get {
				return states.Current;
			}
		}

		void Awake () {
			storageKey = STORAGE_KEY;
			states.onEnter += OnEnter;
			states.onExit += OnExit;
			foreach (var tutorial in types) {
				if (tutorial.id.IsNullOrEmpty()) {
					Debug.LogError("Tutorial " + tutorial + " has no id!");
					continue;
				}
				map[tutorial.id] = tutorial;
			}
		}

		void Update() {
			states.Update();
		}

		void OnEnter(TutorialState state) {
			this.onTutorial.Invoke(Current);
			// Hooked on each entry, so completion of whichever tutorial is now current is recorded
			// by OnTutorialComplete.
			Current.onComplete += OnTutorialComplete;
		}

		void OnExit(TutorialState state) {
			Debug.Log("Exited " + state.GetType());
		}

		void OnDestroy() {

		}

		public TutorialType GetById(string id) {
			// The dictionary indexer throws KeyNotFoundException for an unknown id.
			return map[id];
		}

		public TutorialType GetByName(string name) {
			foreach (var type in types) {
				if (type.name == name) {
					return type;
				}
			}
			return null;
		}

		public TutorialState Run(TutorialType type, System.Action<TutorialState> onStart = null) {
			// Type must start with "App.":
			var classIdent = "App." + type.name;
			var systemType = System.Type.GetType(classIdent);
			if (systemType == null) {
				Debug.LogError("TutorialType '" + classIdent + "' not found. Maybe prefab types does not match?");
				return null;
			}
			if (type.isComplete)
				return null;
			var tutorial = System.Activator.CreateInstance(systemType) as TutorialState;
			tutorial.Init(type);
			return Run(type, tutorial, onStart) ;
		}

		public T Run<T>(System.Action<T> onStart = null) where T : TutorialState {
			var systemType = typeof(T); 
			// The reverse mapping: App.LevelSelectTutorial gives the name LevelSelectTutorial,
			// which is matched against TutorialType.name.
			var name = systemType.ToString().Replace("App.", string.Empty);
			var type = GetByName(name);
			if (type == null) {
				Debug.LogError("Tutorial '" + name + "' not found. State class name must match TutorialType.name");
				return null;
			}
			if (type.isComplete)
				return null;
			var tutorial = System.Activator.CreateInstance(systemType) as TutorialState;
			tutorial.Init(type);
			System.Action<TutorialState> startCallback = null;
			if (onStart != null) {
				// Wraps the typed callback so the shared overload can store it as an
				// Action<TutorialState>.
				startCallback = (state) => onStart(state as T);
			}
			return Run(type, tutorial, startCallback) as T;
		}

		TutorialState Run(TutorialType type, TutorialState tutorial, System.Action<TutorialState> onStart = null) {
			if (type.isComplete) {
				return null;
			}
			if (!tutorial.CanStart()) {
				Debug.LogWarning("Tutorial does not meet requirements");
				return null;
			}
			// Running the current type again starts nothing new. The callback receives the running
			// state, and the newly created instance is dropped.
			if (Current != null && Current.type == type) {
				Debug.LogWarning("Already on " + type);
				if (onStart != null) {
					onStart(Current);
				}
				return Current;
			}
			Debug.Log("Starting " + type);
			if (onStart != null) {
				tutorial.onStart += onStart;
			}
			states.Change(tutorial);
			return tutorial;
		}


		void OnTutorialComplete(TutorialState tutorial) {
		
			Debug.Log("Completed tutorial " + Current.GetType());
			saveState.completed.Add(Current.type.id);
			Save();
		}

		protected override void Load() {
			foreach (var type in types) {
				type.Reset();
			}
			// With no saved data, a fresh SaveState is used, so every type starts incomplete.
			saveState = storage.Get<SaveState>(STORAGE_KEY);
			if (saveState == null) {
				saveState = new SaveState();
			}
			foreach (var type in types) {
				type.isComplete = saveState.completed.Contains(type.id);
			}
			LoadComplete();
		}

		public override void Save() {
			storage.Set(STORAGE_KEY, saveState);
		}

		/// <summary>
		/// The id is added and saved only the first time. Passing save=false lets a caller mark
		/// several types and call Save once.
		/// </summary>
		public void SetComplete(TutorialType type, bool save = true) {
			type.isComplete = true;
			if (!saveState.completed.Contains(type.id)) {
				saveState.completed.Add(type.id);
				if (save) {
					Save();
				}
			}
		}

		public void Reset(TutorialType tutorial) {
			tutorial.Reset();
			// Only the in-memory list changes here, and nothing is written until the next Save.
			saveState.completed.Remove(tutorial.id);
		}

		public void SetAllComplete() {
			// Replaces the saved list with the id of every type, then writes it once.
			saveState = new SaveState();
			foreach (var type in types) {
				type.isComplete = true;
				saveState.completed.Add(type.id);
			}
			Save();
		}

	}
}
