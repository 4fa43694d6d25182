/*
 * Shared test helpers, imported with using static. They cover scene object lookup, taps through a
 * component's click handler or through the command layer, and a garbage-collection check. They
 * also set up Main with the first level chosen, its difficulties adjusted and its tutorials done.
 */
using App;
using LorvaTor;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public static class Ui
	{
		public static GameObject Child(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			return go;
		}

		public static void Tap(Component target)
		{
			// The click handler is called directly with an empty pointer event. The Step after it
			// lets the click's effects run before the test reads state.
			target.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(null));
			Engine.Step();
		}

		/// <summary>
		/// Returns the first loaded object of the type, or null once its scene is gone.
		/// </summary>
		public static T Get<T>() where T : Object { return Object.FindObjectOfType<T>(); }
		public static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }
		public static string Text(string path) { return Commands.Find(path).GetComponent<Text>().text; }

		// true once nothing holds what make hands back
		public static bool LetGo(System.Func<object> make)
		{
			var weak = Weak(make);
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			return !weak.IsAlive;
		}

		/// <summary>
		/// NoInlining keeps the created object out of LetGo's own frame, so the weak reference is
		/// the only thing this code still holds when the collection runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static System.WeakReference Weak(System.Func<object> make) { return new System.WeakReference(make()); }

		public static void Tap(params string[] paths)
		{
			// Each path is tapped in order, and the first reply that doesn't start with "tapped"
			// fails the test.
			foreach (var path in paths)
				Assert.StartsWith("tapped", Commands.Run("tap " + path));
		}

		public static void SkipTutorials()
		{
			foreach (var type in SceneList.tutorials)
				Get<TutorialManager>().SetComplete(type);
		}

		// the trusted time falls back to the device clock once the NTP query fails
		public static void WaitForTime()
		{
			// Stops after 1000 steps even if the time never becomes valid.
			for (int i = 0; i < 1000 && !Get<TimeManager>().isValid; i++)
				Engine.Step();
		}

		// Main with the first level chosen, its tutorials done; each difficulty as the test sets it
		public static Level ChooseLevel(System.Action<DifficultyParameters> set)
		{
			// Levels are registered before the first level is read. set runs on each of its
			// difficulties before Main loads.
			SceneList.Register();
			var level = SceneList.levels[0];
			foreach (var d in level.difficulties)
				set(d);
			SceneManager.LoadScene("Main");
			Engine.Run(1);
			SkipTutorials();
			Get<GameData>().level = level;
			return level;
		}

		public static Gameplay Play()
		{
			// Two engine seconds pass before the Gameplay object is fetched.
			Get<Scenes>().Change("Gameplay");
			Engine.Run(2);
			return Get<Gameplay>();
		}
	}
}
