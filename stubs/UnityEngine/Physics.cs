// Stand-in for UnityEngine's colliders and trigger messages (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal Vector3 offset;

		internal bool Running { get { return !destroyed && !dying && go.activeInHierarchy; } }

		internal Vector3 Scale()
		{
			var s = transform.lossyScale;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}
	}

	public sealed class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get { return offset; } set { offset = value; } }
	}

	static class Triggers
	{
		internal static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		/// <summary>
		/// Every overlapping pair of running colliders on different objects gets enter and exit
		/// messages here, with no trigger flag or rigidbody required, unlike Unity; OnTriggerStay
		/// is never sent.
		/// </summary>
		internal static void Step()
		{
			var list = Engine.colliders.FindAll(c => c.Running);
			var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = i + 1; j < list.Count; j++)
				{
					var a = list[i];
					var b = list[j];
					if (a.go != (object)b.go && Overlap(a, b))
					{
						now[Key(a, b)] = new KeyValuePair<Collider, Collider>(a, b);
					}
				}
			}
			var old = pairs;
			pairs = now;
			foreach (var p in now)
			{
				if (!old.ContainsKey(p.Key))
				{
					Send(p.Value.Key, p.Value.Value, Engine.OnTriggerEnter);
					Send(p.Value.Value, p.Value.Key, Engine.OnTriggerEnter);
				}
			}
			foreach (var p in old)
			{
				if (!now.ContainsKey(p.Key) && p.Value.Key.Running && p.Value.Value.Running)
				{
					Send(p.Value.Key, p.Value.Value, Engine.OnTriggerExit);
					Send(p.Value.Value, p.Value.Key, Engine.OnTriggerExit);
				}
			}
		}

		static long Key(Collider a, Collider b)
		{
			return (long)Math.Min(a.id, b.id) << 32 | (uint)Math.Max(a.id, b.id);
		}

		static void Send(Collider self, Collider other, int msg)
		{
			foreach (var c in self.go.components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b != null && b.awoken && !b.destroyed)
				{
					Engine.Send(b, msg, other);
				}
			}
		}

		static void Shape(Collider c, out Vector3 center, out Vector3 extents, out float radius)
		{
			center = c.transform.TransformPoint(c.offset);
			var s = c.Scale();
			var sphere = c as SphereCollider;
			radius = sphere != null ? sphere.radius * Math.Max(s.x, Math.Max(s.y, s.z)) : -1;
			extents = sphere != null ? Vector3.zero : Vector3.Scale(((BoxCollider)c).size, s) * 0.5f;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 ca, ea, cb, eb;
			float ra, rb;
			Shape(a, out ca, out ea, out ra);
			Shape(b, out cb, out eb, out rb);
			if (ra >= 0 && rb >= 0)
			{
				return (ca - cb).magnitude <= ra + rb;
			}
			if (ra < 0 && rb < 0)
			{
				// Boxes are compared as axis-aligned extents, so rotation is ignored, unlike
				// Unity's oriented box colliders.
				return Math.Abs(ca.x - cb.x) <= ea.x + eb.x && Math.Abs(ca.y - cb.y) <= ea.y + eb.y && Math.Abs(ca.z - cb.z) <= ea.z + eb.z;
			}
			if (ra < 0)
			{
				return Overlap(cb, rb, ca, ea);
			}
			return Overlap(ca, ra, cb, eb);
		}

		static bool Overlap(Vector3 c, float r, Vector3 bc, Vector3 be)
		{
			var p = new Vector3(Mathf.Clamp(c.x, bc.x - be.x, bc.x + be.x), Mathf.Clamp(c.y, bc.y - be.y, bc.y + be.y), Mathf.Clamp(c.z, bc.z - be.z, bc.z + be.z));
			return (p - c).magnitude <= r;
		}
	}
}
