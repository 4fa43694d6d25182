using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Game
	{
		public const string FIRST_SCENE = "Title";

		public static void Start(string firstScene = FIRST_SCENE)
		{
			Engine.Reset();
			SceneList.Register();
			SceneManager.LoadScene(firstScene);
			Engine.RunInitializeHooks(RuntimeInitializeLoadType.BeforeSceneLoad, typeof(App.Bootstrap).Assembly);
			Engine.Step();
			Engine.RunInitializeHooks(RuntimeInitializeLoadType.AfterSceneLoad, typeof(App.Bootstrap).Assembly);
		}
	}
}
