/*
 * Start resets the engine, registers every scene, loads the first scene and runs the app
 * assembly's BeforeSceneLoad and AfterSceneLoad hooks around one Engine.Step. AwaitQueries, which
 * Register attaches to Engine.onUpdate, blocks until each SocketQuery's pending task ends.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using LorvaTor.Web;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Game
	{
		public const string FIRST_SCENE = "Title";

		private static readonly FieldInfo queryTask = typeof(SocketQuery).GetField("task", BindingFlags.Instance | BindingFlags.NonPublic);

		public static void Start(string firstScene = FIRST_SCENE)
		{
			Engine.Reset();
			SceneList.Register();
			SceneManager.LoadScene(firstScene);
			Engine.RunInitializeHooks(RuntimeInitializeLoadType.BeforeSceneLoad, typeof(App.Bootstrap).Assembly);
			Engine.Step();
			Engine.RunInitializeHooks(RuntimeInitializeLoadType.AfterSceneLoad, typeof(App.Bootstrap).Assembly);
		}

		internal static void AwaitQueries()
		{
			foreach (var query in UnityEngine.Object.FindObjectsOfType<SocketQuery>())
			{
				// Reads SocketQuery's non-public task field; Task.WaitAny waits for the task to
				// end without rethrowing a fault, and queries with no task are skipped.
				var task = queryTask.GetValue(query) as Task;
				if (task != null)
					Task.WaitAny(task);
			}
		}
	}
}
