// Stand-in for the Unity player loop, coroutines and the host's scene filling (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances time by this fixed frame length, scaled by Time.timeScale, rather
		/// than by the real time elapsed as in Unity.
		/// </summary>
		public static float frameTime = 1f / 30f;
		public static bool quitRequested;
		public static int errors;
		public static event Action onUpdate;

		public static int frame { get; private set; }

		internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnDisable = 5, OnDestroy = 6, OnTriggerEnter = 7, OnTriggerExit = 8;
		static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnTriggerEnter", "OnTriggerExit" };
		static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static double time, unscaledTime;
		internal static DateTime started = DateTime.Now;
		static bool endOfFrame;

		public static void Reset()
		{
			foreach (var go in SceneManager.AllRoots())
			{
				DestroyNow(go);
			}
			Sweep();
			SceneManager.Clear();
			coroutines.Clear();
			Triggers.pairs.Clear();
			keys.Clear();
			pressed.Clear();
			frame = 0;
			time = unscaledTime = 0;
			started = DateTime.Now;
			Time.timeScale = 1;
			Time.dt = Time.udt = frameTime;
			PlayerPrefs.loadedFrom = null;
			Random.Seed(0);
			Camera.current = null;
			quitRequested = false;
			errors = 0;
		}

		public static void RunInitializeHooks(RuntimeInitializeLoadType type, params Assembly[] assemblies)
		{
			var hooks = new List<MethodInfo>();
			foreach (var asm in assemblies)
			{
				foreach (var t in asm.GetTypes().OrderBy(x => x.FullName, StringComparer.Ordinal))
				{
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (a != null && a.loadType == type && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
						{
							hooks.Add(m);
						}
					}
				}
			}
			foreach (var m in hooks)
			{
				Call(m, null, null);
			}
		}

		public static void PressKey(KeyCode key) { pressed.Add(key); }

		public static void Step()
		{
			frame++;
			Time.dt = frameTime * Time.timeScale;
			Time.udt = frameTime;
			time += Time.dt;
			unscaledTime += frameTime;
			keys.Clear();
			keys.UnionWith(pressed);
			pressed.Clear();
			SceneManager.Process();
			StartPending();
			Triggers.Step();
			Each(Update);
			Resume(false);
			foreach (Action tick in onUpdate == null ? new Delegate[0] : onUpdate.GetInvocationList())
			{
				try
				{
					tick();
				}
				catch (Exception e)
				{
					Fail(e);
				}
			}
			Each(LateUpdate);
			Resume(true);
			Sweep();
			keys.Clear();
		}

		public static void StartPending()
		{
			for (int round = 0; round < 100; round++)
			{
				var fresh = behaviours.Where(b => !b.started && b.live && b is MonoBehaviour).ToArray();
				if (fresh.Length == 0)
				{
					break;
				}
				foreach (var b in fresh)
				{
					if (!b.started && b.live)
					{
						b.started = true;
						Send(b, Start);
					}
				}
			}
		}

		static void Sweep()
		{
			while (doomed.Count > 0)
			{
				var list = doomed.ToArray();
				doomed.Clear();
				foreach (var o in list)
				{
					DestroyNow(o);
				}
			}
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / frameTime - 1e-3);
			for (int i = 0; i < n; i++)
			{
				Step();
			}
		}

		static void Each(int msg)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (b.started && b.live && !b.dying)
				{
					Send(b, msg);
				}
			}
		}

		static MethodInfo[] Messages(Type type)
		{
			MethodInfo[] found;
			if (!messages.TryGetValue(type, out found))
			{
				found = new MethodInfo[names.Length];
				for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int i = Array.IndexOf(names, m.Name);
						if (i >= 0 && found[i] == null && m.GetParameters().Length == (i >= OnTriggerEnter ? 1 : 0) && !m.ContainsGenericParameters)
						{
							found[i] = m;
						}
					}
				}
				messages[type] = found;
			}
			return found;
		}

		internal static void Send(Object target, int msg, object arg = null)
		{
			var m = Messages(target.GetType())[msg];
			var routine = m == null ? null : Call(m, target, arg == null ? null : new[] { arg }) as IEnumerator;
			if (routine != null && target is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)target, routine);
			}
		}

		static object Call(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException ?? e);
				return null;
			}
		}

		public static void Fail(Exception e)
		{
			errors++;
			Console.Out.WriteLine("Exception: " + e);
		}

		internal static void Register(Component c)
		{
			if (c is Behaviour)
			{
				behaviours.Add((Behaviour)c);
			}
			if (c is Collider)
			{
				colliders.Add((Collider)c);
			}
		}

		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null)
				{
					Refresh(b);
				}
			}
			foreach (var ch in go.t.children.ToArray())
			{
				Refresh(ch.go);
			}
		}

		internal static void Refresh(Behaviour b)
		{
			if (b.destroyed)
			{
				return;
			}
			if (!b.awoken && !b.dying && b.go.activeInHierarchy)
			{
				b.awoken = true;
				Send(b, Awake);
			}
			bool want = b.on && !b.dying && b.go.activeInHierarchy;
			if (!b.go.activeInHierarchy || b.dying)
			{
				StopCoroutines(b);
			}
			if (want != b.live)
			{
				b.live = want;
				Send(b, want ? OnEnable : OnDisable);
			}
		}

		internal static void QueueDestroy(Object o)
		{
			if (!o.destroyed && !doomed.Contains(o))
			{
				doomed.Add(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			var go = o as GameObject;
			var c = o as Component;
			if (go != null)
			{
				Mark(go);
				Refresh(go);
				Destroyed(go);
				if (go.t.parentT != null)
				{
					go.t.parentT.children.Remove(go.t);
				}
				else if (go.scene != null)
				{
					go.scene.roots.Remove(go);
				}
				Kill(go);
			}
			else if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (c != null)
			{
				c.dying = true;
				var b = c as Behaviour;
				if (b != null)
				{
					Refresh(b);
					if (b.awoken)
					{
						Send(b, OnDestroy);
					}
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				o.dying = true;
				Send(o, OnDisable);
				Send(o, OnDestroy);
				o.destroyed = true;
			}
		}

		static void Mark(GameObject go)
		{
			go.dying = true;
			foreach (var c in go.components)
			{
				c.dying = true;
			}
			foreach (var ch in go.t.children)
			{
				Mark(ch.go);
			}
		}

		static void Destroyed(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.awoken && !b.destroyed)
				{
					Send(b, OnDestroy);
				}
			}
			foreach (var ch in go.t.children.ToArray())
			{
				Destroyed(ch.go);
			}
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components)
			{
				c.destroyed = true;
			}
			foreach (var ch in go.t.children)
			{
				Kill(ch.go);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines)
			{
				if (co.owner == (object)owner)
				{
					co.done = true;
				}
			}
		}

		static void StopCoroutines(Behaviour b)
		{
			var m = b as MonoBehaviour;
			if (m != null)
			{
				StopCoroutines(m);
			}
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					co.done = true;
					Fail(e);
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.wait = y;
				co.frame = frame;
				co.late = endOfFrame;
				var s = y as WaitForSeconds;
				co.until = s == null ? 0 : time + s.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool eof)
		{
			var y = co.wait;
			if (y is WaitForEndOfFrame)
			{
				return eof && (co.frame < frame || !co.late);
			}
			if (eof || co.frame >= frame)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return time >= co.until - 1e-6;
			}
			if (y is WaitUntil)
			{
				return ((WaitUntil)y).predicate();
			}
			if (y is Coroutine)
			{
				return ((Coroutine)y).done;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			return true;
		}

		static void Resume(bool eof)
		{
			endOfFrame = eof;
			foreach (var co in coroutines.ToArray())
			{
				if (!co.done && (co.owner.destroyed || co.owner.dying || !co.owner.go.activeInHierarchy))
				{
					co.done = true;
				}
				if (!co.done)
				{
					bool ready;
					try
					{
						ready = Ready(co, eof);
					}
					catch (Exception e)
					{
						co.done = true;
						Fail(e);
						continue;
					}
					if (ready)
					{
						Advance(co);
					}
				}
			}
			coroutines.RemoveAll(c => c.done);
			endOfFrame = false;
		}

		public static T AddRoot<T>(string name, Action<T> init = null) where T : Component
		{
			var go = new GameObject(name);
			go.active = false;
			var c = go.AddComponent<T>();
			if (init != null)
			{
				init(c);
			}
			Fill(c);
			go.SetActive(true);
			return c;
		}

		public static T AddPrefab<T>(string name, Action<T> init = null) where T : Component
		{
			var was = SceneManager.building;
			SceneManager.building = SceneManager.prefabs;
			try
			{
				var c = new GameObject(name).AddComponent<T>();
				if (init != null)
				{
					init(c);
				}
				return Fill(c);
			}
			finally
			{
				SceneManager.building = was;
			}
		}

		public static T LoadAsset<T>(T asset) where T : ScriptableObject
		{
			Send(asset, Awake);
			Send(asset, OnEnable);
			return asset;
		}

		public static T Fill<T>(T component) where T : Component
		{
			Fill(component, 0);
			return component;
		}

		/// <summary>
		/// Unity leaves unassigned object references null, but this fills each null field: Sprite,
		/// AudioClip and Texture fields get a blank asset named after the field (a Texture2D for
		/// Texture), and GameObject or component fields not marked HideInInspector get an object
		/// found by Lookup or made by Make.
		/// </summary>
		static void Fill(Component c, int depth)
		{
			if (c == null)
			{
				return;
			}
			foreach (var f in Cloner.Fields(c.GetType(), false))
			{
				var ft = f.FieldType;
				if (f.GetValue(c) != null)
				{
					continue;
				}
				if (typeof(Sprite).IsAssignableFrom(ft) || typeof(AudioClip).IsAssignableFrom(ft) || typeof(Texture).IsAssignableFrom(ft))
				{
					var blank = (Object)Activator.CreateInstance(ft == typeof(Texture) ? typeof(Texture2D) : ft, true);
					blank.objectName = f.Name;
					f.SetValue(c, blank);
				}
				else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
				{
					if (!f.IsDefined(typeof(HideInInspector), false) && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))
					{
						f.SetValue(c, Lookup(c, f.Name, ft) ?? (depth < 4 ? Make(c, f.Name, ft, depth) : null));
					}
				}
				else if (ft == typeof(string))
				{
					f.SetValue(c, "");
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (Cloner.Kept(ft) && !ft.IsValueType && !typeof(Object).IsAssignableFrom(ft))
				{
					f.SetValue(c, Cloner.New(ft));
				}
			}
		}

		/// <summary>
		/// Matches the field name, ignoring case, against objects under the same root. If that
		/// fails, types outside Object's assembly, and Camera and EventSystem, take the first live
		/// component of that type anywhere in the scene, or under the root when building prefabs.
		/// </summary>
		static object Lookup(Component c, string name, Type ft)
		{
			var mine = new List<GameObject>();
			Walk(c.go.t.root.go, mine);
			foreach (var go in mine)
			{
				if (string.Equals(go.objectName, name, StringComparison.OrdinalIgnoreCase))
				{
					var hit = ft == typeof(GameObject) ? (object)go : go.components.Find(x => ft.IsInstanceOfType(x) && !x.destroyed);
					if (hit != null)
					{
						return hit;
					}
				}
			}
			if (ft == typeof(GameObject) || ft.Assembly == typeof(Object).Assembly && ft != typeof(Camera) && ft != typeof(EventSystems.EventSystem))
			{
				return null;
			}
			var scene = c.go.Scene();
			if (scene != null && scene != SceneManager.prefabs)
			{
				mine.Clear();
				foreach (var root in scene.roots)
				{
					Walk(root, mine);
				}
			}
			foreach (var go in mine)
			{
				var hit = go.components.Find(x => ft.IsInstanceOfType(x) && !x.destroyed);
				if (hit != null)
				{
					return hit;
				}
			}
			return null;
		}

		internal static void Walk(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (var ch in go.t.children)
			{
				Walk(ch.go, list);
			}
		}

		/// <summary>
		/// Makes a child named after the field, with an Image standing in for an abstract Graphic;
		/// the made component is filled in turn, and below four levels missing references stay
		/// null.
		/// </summary>
		static object Make(Component c, string name, Type ft, int depth)
		{
			if (ft.IsAbstract)
			{
				if (!typeof(UI.Graphic).IsAssignableFrom(ft))
				{
					return null;
				}
				ft = typeof(UI.Image);
			}
			var go = new GameObject(name, c.go.t is RectTransform, c.go.t, true);
			if (ft == typeof(GameObject))
			{
				return go;
			}
			var made = go.AddComponent(ft);
			Fill(made, depth + 1);
			return made;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool late, done;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitUntil : YieldInstruction
	{
		internal Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
		/// <summary>
		/// Jumps from 0 to 1, unlike Unity's, which reports progress in between.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
	}
}
