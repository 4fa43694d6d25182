// Stand-in for UnityEngine.SceneManagement: scenes loaded from builders the host registers (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		internal string name, path;
		internal Action build;
		internal SceneManagement.LoadSceneMode mode;
		internal bool loaded, unloaded;
		internal AsyncOperation op = new AsyncOperation();
		internal readonly List<GameObject> roots = new List<GameObject>();
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal SceneData d;

		public string name { get { return d == null ? null : d.name; } }
		public string path { get { return d == null ? null : d.path; } }
		public bool isLoaded { get { return d != null && d.loaded; } }

		public bool IsValid() { return d != null && !d.unloaded; }

		public GameObject[] GetRootGameObjects() { return d == null ? new GameObject[0] : d.roots.ToArray(); }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, KeyValuePair<string, Action>> registry = new Dictionary<string, KeyValuePair<string, Action>>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<SceneData> pending = new List<SceneData>();
		static SceneData active;
		internal static SceneData building;
		internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad", loaded = true };
		internal static readonly SceneData prefabs = new SceneData { name = "Prefabs" };

		public static void Register(string name, string path, Action build)
		{
			registry[name] = new KeyValuePair<string, Action>(path, build);
		}

		public static int sceneCount { get { return scenes.Count; } }

		public static Scene GetActiveScene() { return new Scene { d = active }; }

		public static Scene GetSceneAt(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				throw new ArgumentException("Invalid scene index " + index);
			}
			return new Scene { d = scenes[index] };
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene { d = scenes.Find(s => s.name == name || s.path == name) };
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			KeyValuePair<string, Action> r;
			if (sceneName == null || !registry.TryGetValue(sceneName, out r))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var d = new SceneData { name = sceneName, path = r.Key, build = r.Value, mode = mode };
			scenes.Add(d);
			pending.Add(d);
			if (active == null)
			{
				active = d;
			}
			return d.op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var d = scenes.Find(s => s.name == sceneName && s.loaded) ?? scenes.Find(s => s.name == sceneName);
			if (d == null)
			{
				throw new ArgumentException("Scene to unload is invalid");
			}
			// Unloading the only loaded scene goes ahead here and leaves no active scene, where
			// Unity refuses to unload the last loaded scene.
			Unload(d, false);
			// The returned operation is already done, because unloading happens at once here
			// rather than over later frames as in Unity.
			return new AsyncOperation { done = true };
		}

		static void Unload(SceneData d, bool now)
		{
			scenes.Remove(d);
			pending.Remove(d);
			d.loaded = false;
			d.unloaded = true;
			foreach (var go in d.roots.ToArray())
			{
				if (now)
				{
					Engine.DestroyNow(go);
				}
				else
				{
					Object.Destroy(go);
				}
			}
			if (active == d)
			{
				active = scenes.Count > 0 ? scenes[0] : null;
			}
		}

		internal static void Process()
		{
			var list = pending.ToArray();
			pending.Clear();
			foreach (var d in list)
			{
				if (d.unloaded)
				{
					continue;
				}
				if (d.mode == LoadSceneMode.Single)
				{
					foreach (var s in scenes.ToArray())
					{
						if (s != d && !pending.Contains(s) && Array.IndexOf(list, s) < 0)
						{
							Unload(s, true);
						}
					}
					active = d;
				}
				else if (active == null)
				{
					active = d;
				}
				var outer = building;
				building = d;
				try
				{
					if (d.build != null)
					{
						d.build();
					}
				}
				catch (Exception e)
				{
					Engine.Fail(e);
				}
				building = outer;
				d.loaded = true;
				d.op.done = true;
			}
		}

		internal static SceneData Target()
		{
			if (building != null)
			{
				return building;
			}
			if (active == null)
			{
				active = new SceneData { name = "Untitled", path = "", loaded = true };
				scenes.Add(active);
			}
			return active;
		}

		internal static void Move(GameObject go, SceneData to)
		{
			if (go.scene != null)
			{
				go.scene.roots.Remove(go);
			}
			go.scene = to ?? Target();
			go.scene.roots.Add(go);
		}

		internal static List<GameObject> AllRoots()
		{
			var list = new List<GameObject>();
			foreach (var s in scenes)
			{
				list.AddRange(s.roots);
			}
			list.AddRange(ddol.roots);
			return list;
		}

		internal static List<GameObject> LiveObjects()
		{
			var all = new List<GameObject>();
			foreach (var root in AllRoots())
			{
				Engine.Walk(root, all);
			}
			all.RemoveAll(go => !go.activeInHierarchy || go.destroyed);
			return all;
		}

		internal static void Clear()
		{
			scenes.Clear();
			pending.Clear();
			ddol.roots.Clear();
			active = building = null;
		}
	}
}
