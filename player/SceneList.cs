/*
 * Registers every scene builder under its name, with its path in the scenes folder, and hooks
 * query waiting into each engine update.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static partial class SceneList
	{
		public const string FOLDER = "Assets/" + App.AppInfo.FOLDER + "/Scenes/";

		public static void Register()
		{
			// Removing the handler before adding it keeps a single copy when Game.Start runs
			// Register again.
			Engine.onUpdate -= Game.AwaitQueries;
			Engine.onUpdate += Game.AwaitQueries;
			Add("Main", BuildMain);
			RegisterStart();
			RegisterShop();
			RegisterPacks();
			RegisterUnits();
			RegisterWorkshop();
			RegisterHub();
			RegisterGameplay();
			RegisterTowers();
			RegisterEnd();
			RegisterAds();
			RegisterAchievements();
		}

		private static void Add(string name, System.Action build)
		{
			SceneManager.Register(name, FOLDER + name + ".unity", build);
		}
	}
}
