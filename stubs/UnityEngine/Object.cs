// Stand-in for UnityEngine's Object, ScriptableObject and Instantiate's cloning (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal string objectName = "";
		internal bool destroyed;
		internal bool dying;

		public string name
		{
			get
			{
				var c = this as Component;
				return c != null && c.go != null ? c.go.objectName : objectName;
			}
			set
			{
				var c = this as Component;
				if (c != null && c.go != null)
				{
					c.go.objectName = value;
				}
				else
				{
					objectName = value;
				}
			}
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public int GetInstanceID() { return id; }

		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
			{
				Engine.QueueDestroy(obj);
			}
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var c = target as Component;
			var go = c != null ? c.go : target as GameObject;
			if (!Alive(go))
			{
				return;
			}
			if (go.t.parentT != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManager.Move(go, SceneManager.ddol);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Only components on live objects are gathered, so asking for GameObject gives an empty
		/// array, whereas Unity returns the active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var go in SceneManager.LiveObjects())
			{
				foreach (var c in go.components)
				{
					if (c is T && !c.destroyed)
					{
						list.Add((T)(object)c);
					}
				}
			}
			return list.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }
	}

	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var map = new Dictionary<Object, Object>();
			var comp = original as Component;
			var src = comp != null ? comp.go : original as GameObject;
			if (src == null)
			{
				var copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.objectName = original.objectName + "(Clone)";
				if (copy is ScriptableObject)
				{
					Engine.Send(copy, Engine.Awake);
					Engine.Send(copy, Engine.OnEnable);
				}
				return copy;
			}
			var root = Tree(src, null, map);
			root.objectName = src.objectName + "(Clone)";
			root.t.lp = position ?? src.t.position;
			root.t.lr = rotation ?? src.t.rotation;
			foreach (var pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			if (src.active)
			{
				root.SetActive(true);
			}
			return comp != null ? map[comp] : root;
		}

		static GameObject Tree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.objectName, src.t is RectTransform, parent, parent != null && src.active);
			map[src] = dst;
			map[src.t] = dst.t;
			dst.t.lp = src.t.lp;
			dst.t.lr = src.t.lr;
			dst.t.ls = src.t.ls;
			var rect = src.t as RectTransform;
			if (rect != null)
			{
				((RectTransform)dst.t).size = rect.size;
			}
			foreach (var c in src.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					var n = (Component)New(c.GetType());
					var b = c as Behaviour;
					if (b != null)
					{
						((Behaviour)n).on = b.on;
					}
					dst.Attach(n);
					map[c] = n;
				}
			}
			foreach (var child in src.t.children)
			{
				Tree(child.go, dst.t, map);
			}
			return dst;
		}

		static readonly HashSet<Type> stops = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(ValueType) };

		internal static IEnumerable<FieldInfo> Fields(Type type, bool all)
		{
			for (var t = type; t != null && !stops.Contains(t); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || all && t.Assembly == typeof(Object).Assembly)
					{
						yield return f;
					}
				}
			}
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			var before = src as ISerializationCallbackReceiver;
			if (before != null)
			{
				before.OnBeforeSerialize();
			}
			foreach (var f in Fields(src.GetType(), true))
			{
				object v;
				if (Kept(f.FieldType) && Copy(f.GetValue(src), f.GetValue(dst), map, depth, out v))
				{
					f.SetValue(dst, v);
				}
			}
			var after = dst as ISerializationCallbackReceiver;
			if (after != null)
			{
				after.OnAfterDeserialize();
			}
		}

		internal static bool Kept(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Kept(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Kept(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Assembly == typeof(Object).Assembly;
		}

		static bool Copy(object v, object current, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			// A null field stays null in the clone; Unity's serializer instead fills a null field
			// of a serializable custom class with a new instance when it copies.
			if (v == null)
			{
				return true;
			}
			var t = v.GetType();
			// An event is not copied: the clone keeps its own instance or gets a fresh one,
			// whereas Unity carries an event's serialized persistent listeners into the clone.
			if (v is UnityEventBase)
			{
				result = current != null && current.GetType() == t ? current : Activator.CreateInstance(t, true);
				return true;
			}
			var o = v as Object;
			if (o != null)
			{
				Object m;
				if (map.TryGetValue(o, out m))
				{
					result = m;
				}
				return true;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			if (depth >= 10 || !Kept(t))
			{
				return false;
			}
			if (t.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (Copy(a.GetValue(i), null, map, depth + 1, out e))
					{
						n.SetValue(e, i);
					}
				}
				result = n;
				return true;
			}
			var list = v as IList;
			if (list != null)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var item in list)
				{
					object e;
					n.Add(Copy(item, null, map, depth + 1, out e) ? e : null);
				}
				result = n;
				return true;
			}
			result = New(t);
			CopyFields(v, result, map, depth + 1);
			return true;
		}

		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(t, true);
			}
			foreach (var c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var ps = c.GetParameters();
				if (Array.TrueForAll(ps, p => p.IsOptional))
				{
					return c.Invoke(Array.ConvertAll(ps, p => p.DefaultValue));
				}
			}
			return RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
