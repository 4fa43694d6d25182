// Stand-in for UnityEngine's Transform and RectTransform (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get
			{
				var r = this;
				while (r.parentT != null)
				{
					r = r.parentT;
				}
				return r;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// An out-of-range index throws IndexOutOfRangeException here; Unity throws
			// UnityException with this message.
			if (index < 0 || index >= children.Count)
			{
				throw new IndexOutOfRangeException("Transform child out of bounds");
			}
			return children[index];
		}

		/// <summary>
		/// Walks a copy, so reparenting inside foreach skips no child; Unity walks live indices.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		IList Siblings()
		{
			return parentT != null ? (IList)parentT.children : go.scene.roots;
		}

		public int GetSiblingIndex()
		{
			return parentT != null ? parentT.children.IndexOf(this) : go.scene.roots.IndexOf(go);
		}

		public void SetSiblingIndex(int index)
		{
			var list = Siblings();
			object me = parentT != null ? (object)this : go;
			list.Remove(me);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), me);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

		public Vector3 TransformPoint(Vector3 position)
		{
			var v = lp + lr * Vector3.Scale(ls, position);
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null)
			{
				p = parentT.InverseTransformPoint(p);
			}
			var v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == null)
			{
				p = null;
			}
			if (p == parentT)
			{
				return;
			}
			for (var a = p; a != null; a = a.parentT)
			{
				if (a == this)
				{
					Debug.LogError("SetParent: a transform cannot be its own ancestor.");
					return;
				}
			}
			bool was = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			var scene = go.Scene();
			if (parentT != null)
			{
				parentT.children.Remove(this);
			}
			else if (scene != null)
			{
				scene.roots.Remove(go);
			}
			parentT = p;
			go.scene = null;
			if (p != null)
			{
				p.children.Add(this);
			}
			else
			{
				SceneManagement.SceneManager.Move(go, scene);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (was != go.activeInHierarchy)
			{
				Engine.Refresh(go);
			}
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 size = new Vector2(100, 100);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(lp.x, lp.y); }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}

		public Vector2 sizeDelta { get { return size; } set { size = value; } }

		/// <summary>
		/// Always centred, as if the pivot were 0.5; Unity places it by the pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); } }
	}
}
