/*
 * Runs the Scenes stack on three registered scenes. SceneA and SceneB build a SceneController root
 * when loaded. The Preloader scene's component keeps the promise it is given. Main is kept across
 * loads and bound, so controllers can reach Scenes.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class ScenesTests : EngineTest
	{
		class Preloader : MonoBehaviour, Scenes.IPreloader
		{
			public static ScenePromise promise;

			public void Init(ScenePromise promise)
			{
				Preloader.promise = promise;
			}
		}

		Scenes scenes;

		public ScenesTests()
		{
			foreach (var name in new[] { "SceneA", "SceneB" })
				SceneManager.Register(name, "Assets/Tests/" + name + ".unity", () => Engine.AddRoot<SceneController>("Root"));
			SceneManager.Register("Preloader", "Assets/Tests/Preloader.unity", () => Engine.AddRoot<Preloader>("Preloader"));
			var main = new GameObject("Main");
			// DontDestroyOnLoad keeps Main alive while scenes are changed.
			Object.DontDestroyOnLoad(main);
			scenes = main.AddComponent<Scenes>();
			Injector.Bind(scenes);
		}

		[Fact]
		public void ChangePushAndRemoveWithPreloader()
		{
			SceneResult changed = null;
			// The preloader scene loads first and receives the promise for SceneA.
			scenes.Change("SceneA", r => changed = r, first: "Preloader");
			Engine.Run(0.5f);
			Assert.Equal("SceneA", Preloader.promise.sceneName);
			Assert.Equal("SceneA", changed.controller.sceneName);
			Assert.True(changed.scene.isLoaded);

			scenes.Push("SceneB");
			Engine.Run(0.5f);
			Assert.Equal("SceneB", scenes.GetLastLoaded().sceneName);

			// Hiding SceneB's controller unloads it and returns SceneA to the top.
			scenes.GetLastLoaded().controller.visibility.Hide();
			Engine.Run(0.5f);
			Assert.False(scenes.HasInstance("SceneB"));
			Assert.Equal("SceneA", scenes.GetLastLoaded().sceneName);

			scenes.Change("SceneB");
			Engine.Run(0.5f);
			Assert.False(scenes.HasInstance("SceneA"));
			Assert.Single(scenes.loadedScenes);
		}

		[Fact]
		public void PushOfLoadedSceneStacksOnlyWhenModal()
		{
			scenes.Change("SceneA");
			Engine.Run(0.5f);
			int count = SceneManager.sceneCount;
			SceneResult again = null;
			// Pushing an already loaded scene without modal returns null, hands back the existing
			// instance and loads nothing; with modal it stacks a second copy.
			Assert.Null(scenes.Push("SceneA", r => again = r));
			Assert.Equal("SceneA", again.sceneName);
			Engine.Run(0.5f);
			Assert.Equal(count, SceneManager.sceneCount);

			scenes.Push("SceneA", null, modal: true);
			Engine.Run(0.5f);
			Assert.Equal(count + 1, SceneManager.sceneCount);
		}

		[Fact]
		public void NonPersistentPushStaysOffTheStackButUnloads()
		{
			scenes.Change("SceneA");
			Engine.Run(0.5f);
			// A non-persistent push loads SceneB without putting it on top, and Remove still
			// unloads it.
			scenes.Push("SceneB", persistence: false);
			Engine.Run(0.5f);
			Assert.True(scenes.HasInstance("SceneB"));
			Assert.Equal("SceneA", scenes.GetLastLoaded().sceneName);

			scenes.Remove("SceneB");
			Engine.Run(0.5f);
			Assert.False(scenes.HasInstance("SceneB"));
		}
	}
}
