// Stand-in for UnityEngine's static services, enums and attributes (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float dt = 1f / 30f, udt = 1f / 30f;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }

		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }

		public static void LogError(object message)
		{
			Engine.errors++;
			Console.Out.WriteLine("Error: " + message);
		}
	}

	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum RuntimeInitializeLoadType
	{
		AfterSceneLoad,
		BeforeSceneLoad
	}

	public static class Application
	{
		public static bool isEditor { get { return Environment.GetEnvironmentVariable("SOUR_EDITOR") == "1"; } }
		/// <summary>
		/// Always true here, whereas Unity reports false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Platform, reachability and version are fixed values here, not read from the device or
		/// project settings as in Unity.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static string version { get { return "1.0"; } }

		public static string persistentDataPath
		{
			// The data folder comes from SOUR_DATA_PATH or a folder under the working directory,
			// and it is created on every read; Unity gives a platform-chosen path.
			get
			{
				var path = Environment.GetEnvironmentVariable("SOUR_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Directory.GetCurrentDirectory(), "SourTowersData");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			Engine.quitRequested = true;
			Debug.Log("Application.Quit");
		}

		/// <summary>
		/// Only logs the address; unlike Unity, nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size and dpi are fixed here rather than taken from the display.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 400; } }
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string deviceModel { get { return "Headless Phone"; } }
		public static string deviceName { get { return "headless"; } }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
		internal static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static void Load()
		{
			if (loadedFrom == FilePath)
			{
				return;
			}
			prefs.Clear();
			loadedFrom = FilePath;
			if (!File.Exists(loadedFrom))
			{
				return;
			}
			foreach (var line in File.ReadAllLines(loadedFrom))
			{
				var i = line.LastIndexOf('=');
				if (i > 0)
				{
					prefs[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
				}
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			Load();
			int v;
			return prefs.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Load();
			prefs[key] = value;
			// Only integers are kept, and every SetInt rewrites the whole text file at once, where
			// Unity writes to disk on Save or on quit.
			Save();
		}

		public static void Save()
		{
			Load();
			var lines = new List<string>();
			foreach (var p in prefs)
			{
				lines.Add(p.Key + "=" + p.Value);
			}
			File.WriteAllLines(loadedFrom, lines);
		}
	}

	public static class Input
	{
		public static bool anyKeyDown { get { return Engine.keys.Count > 0; } }

		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.unscaledTime; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// Gizmo calls draw nothing here.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }

		public static void DrawSphere(Vector3 center, float radius) { }

		public static void DrawWireSphere(Vector3 center, float radius) { }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;

		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;

		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }

		public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }

		public RuntimeInitializeLoadType loadType { get; private set; }
	}
}
