// Stand-in for UnityEngine's GameObject, Component, Behaviour and MonoBehaviour (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform t;
		internal bool active;
		internal SceneData scene;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false, null, true) { }

		internal GameObject(string name, bool rect, Transform parent, bool active)
		{
			objectName = name;
			this.active = active;
			t = rect ? new RectTransform() : new Transform();
			t.go = this;
			components.Add(t);
			if (parent == null)
			{
				SceneManager.Move(this, SceneManager.Target());
			}
			else
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (t.parentT != null ? t.parentT.go.activeInHierarchy : scene != null && scene != SceneManager.prefabs); }
		}

		internal SceneData Scene()
		{
			return t.root.go.scene;
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Engine.Refresh(this);
			}
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		internal void Collect<T>(List<T> list, bool children, bool inactive)
		{
			if (!inactive && !activeInHierarchy)
			{
				return;
			}
			foreach (var c in components)
			{
				if (c is T && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (var ch in t.children)
				{
					ch.go.Collect(list, true, inactive);
				}
			}
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(list, true, false);
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(t is RectTransform))
				{
					UseRect();
				}
				return t;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add a " + type.Name);
				return null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var need in r.types)
				{
					if (need != null && !need.IsAbstract && need != type && components.Find(c => need.IsInstanceOfType(c)) == null)
					{
						AddComponent(need);
					}
				}
			}
			var comp = (Component)Activator.CreateInstance(type, true);
			Attach(comp);
			var b = comp as Behaviour;
			if (b != null)
			{
				Engine.Refresh(b);
			}
			return comp;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Register(c);
		}

		void UseRect()
		{
			var old = t;
			var r = new RectTransform();
			r.go = this;
			r.parentT = old.parentT;
			r.lp = old.lp;
			r.lr = old.lr;
			r.ls = old.ls;
			r.children.AddRange(old.children);
			foreach (var ch in r.children)
			{
				ch.parentT = r;
			}
			if (old.parentT != null)
			{
				old.parentT.children[old.parentT.children.IndexOf(old)] = r;
			}
			components[components.IndexOf(old)] = r;
			t = r;
			old.destroyed = true;
		}

		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			foreach (var go in SceneManager.LiveObjects())
			{
				var cur = go;
				int i = parts.Length - 1;
				for (; i >= 0 && cur != null && cur.objectName == parts[i]; i--)
				{
					cur = cur.t.parentT == null ? null : cur.t.parentT.go;
				}
				if (i < 0 && (cur == null || !name.StartsWith("/")))
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public Transform transform { get { return go == null ? null : go.t; } }
		public GameObject gameObject { get { return go; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			go.Collect(list, false, true);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var list = new List<T>();
			go.Collect(list, true, false);
			return list.Count > 0 ? list[0] : default(T);
		}

		/// <summary>
		/// Parents are searched whether or not they are active, unlike Unity, whose default call
		/// returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var p = go.t; p != null; p = p.parentT)
			{
				var c = p.go.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		internal bool awoken;
		internal bool started;
		internal bool live;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on != value)
				{
					on = value;
					Engine.Refresh(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy || dying)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}
}
