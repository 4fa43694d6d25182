// Stand-in for UnityEngine's rendering, camera, canvas, audio and animation components and assets (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		internal static Camera current;

		public float fieldOfView { get; set; } = 60f;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>
		/// Returns the camera given to SetupCurrent while it is live, else the first live camera,
		/// with no check of the MainCamera tag that Unity's Camera.main uses.
		/// </summary>
		public static Camera main
		{
			get
			{
				if (current != null && current.live)
				{
					return current;
				}
				foreach (var b in Engine.behaviours)
				{
					var c = b as Camera;
					if (c != null && c.live && !c.destroyed)
					{
						return c;
					}
				}
				return null;
			}
		}

		public static void SetupCurrent(Camera cur) { current = cur; }

		float Half() { return (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = Half() * l.z;
			if (Math.Abs(h) < 1e-6f)
			{
				h = 1e-6f;
			}
			return new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = Half();
			var d = new Vector3((p.x / pixelWidth - 0.5f) * 2 * h * aspect, (p.y / pixelHeight - 0.5f) * 2 * h, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public sealed class CanvasRenderer : Component
	{
		float alpha = 1f;

		public void SetAlpha(float alpha) { this.alpha = alpha; }
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// No sound is made: isPlaying turns true whenever a clip is set and stays so until Stop,
		/// whereas Unity clears it when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	public static class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture()
		{
			return new Texture2D { name = "Screenshot" };
		}
	}

	public sealed class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader { get; set; }

		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component
	{
		Material shared;

		public Material material
		{
			get
			{
				if (shared == null)
				{
					shared = new Material { name = name + " (Instance)" };
				}
				return shared;
			}
		}

		/// <summary>
		/// A box at the position sized by lossyScale, not the mesh bounds Unity gives.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class Animator : Behaviour
	{
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name)
			{
				h = (h ^ ch) * 16777619;
			}
			return (int)h;
		}

		public void SetTrigger(int id) { triggers.Add(id); }

		public void SetBool(int id, bool value) { bools[id] = value; }
	}
}
