/*
 * Turns one text command into simulated input on the running game and returns a short text reply.
 * Run splits the line into words and dispatches on the first one. Each input goes through Send,
 * which calls Engine.StartPending and reports any thrown exception to Engine.Fail. After the
 * input, Engine.Run(SETTLE) lets the game advance. Find resolves slash-separated name paths from
 * the scene roots down through active children, and Show prints such a subtree with the text,
 * sprite, button and slider state of each object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public static class Commands
	{
		/// <summary>
		/// Seconds the game runs after each input, so its effects are visible before the reply is
		/// built.
		/// </summary>
		public const float SETTLE = 1f;

		public static string Run(string line)
		{
			// Empty entries are dropped, so "tap  A/B" still yields exactly ["tap", "A/B"].
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			// The argument is everything after the first word, inner spaces kept: "tap Menu/Play
			// Button" gives "Menu/Play Button". It is null when only the command was given.
			var arg = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : null;
			switch (words[0])
			{
				case "tap":
					return Tap(arg);
				case "wait":
					// A missing or non-numeric seconds value falls through to the usage reply.
					if (!Numbers(words, 1))
						goto default;
					var seconds = Number(words[1]);
					Engine.Run(seconds);
					return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
				case "show":
					return Show(arg);
				case "back":
					Engine.PressKey(KeyCode.Escape);
					Engine.Run(SETTLE);
					return "back";
				case "swipe":
					// && binds tighter than ||, so this rejects a missing direction or any word
					// other than left or right.
					if (words.Length < 2 || words[1] != "left" && words[1] != "right")
						goto default;
					// Left is a 400-unit swipe toward negative x, right toward positive x.
					Send(() => LeanTouch.SimulateSwipe(new Vector2(words[1] == "left" ? -400f : 400f, 0f)));
					Engine.Run(SETTLE);
					return "swiped " + words[1];
				case "drag":
					if (!Numbers(words, 2))
						goto default;
					Send(() => LeanTouch.SimulateDrag(new Vector2(Number(words[1]), Number(words[2]))));
					Engine.Run(SETTLE);
					return "dragged " + words[1] + " " + words[2];
				case "pinch":
					if (!Numbers(words, 1))
						goto default;
					Send(() => LeanTouch.SimulatePinch(Number(words[1])));
					Engine.Run(SETTLE);
					return "pinched " + words[1];
				default:
					return "unknown command: " + line.Trim() + " (tap PATH, wait SECONDS, show [PATH], back, swipe left|right, drag DX DY, pinch F, quit)";
			}
		}

		/// <summary>
		/// Exceptions thrown by the simulated handler go to Engine.Fail instead of escaping Run.
		/// </summary>
		private static void Send(Action action)
		{
			Engine.StartPending();
			try
			{
				action();
			}
			catch (Exception e)
			{
				Engine.Fail(e);
			}
		}

		/// <summary>
		/// Walks from the object up through every ancestor. An enabled CanvasGroup that does not
		/// block raycasts stops the tap, and for selectables a non-interactable group does too.
		/// </summary>
		private static bool Blocked(GameObject go, bool selectable)
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && (!group.blocksRaycasts || selectable && !group.interactable))
					return true;
			}
			return false;
		}

		private static float Number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Needs words 1..count to exist and all parse. For example "drag 5" fails because drag
		/// needs three words.
		/// </summary>
		private static bool Numbers(string[] words, int count)
		{
			float number;
			return words.Length > count && words.Skip(1).Take(count).All(word => float.TryParse(word, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number));
		}

		/// <summary>
		/// Loaded scene roots come first, then any other parentless transform not already listed.
		/// </summary>
		public static IEnumerable<GameObject> Roots()
		{
			var roots = new List<GameObject>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
				roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.parent == null && !roots.Contains(t.gameObject))
					roots.Add(t.gameObject);
			return roots;
		}

		/// <summary>
		/// The first name must match an active root. The rest are matched level by level,
		/// depth-first, trying the next same-named sibling when a branch fails: "Hud/Lives" finds
		/// root Hud, then its child Lives.
		/// </summary>
		public static GameObject Find(string path)
		{
			var names = path.Split('/');
			foreach (var root in Roots())
			{
				if (root.name != names[0] || !root.activeInHierarchy)
					continue;
				var found = Find(root.transform, names, 1);
				if (found != null)
					return found.gameObject;
			}
			return null;
		}

		private static Transform Find(Transform t, string[] names, int i)
		{
			// Every name has been matched, so this transform is the result.
			if (i == names.Length)
				return t;
			foreach (Transform child in t)
			{
				if (child.name != names[i] || !child.gameObject.activeInHierarchy)
					continue;
				var found = Find(child, names, i + 1);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Buttons get a click. Other objects get pointer-down then click on their own handlers
		/// only, not their children's. A null path replies "not found: ".
		/// </summary>
		private static string Tap(string path)
		{
			Engine.StartPending();
			var go = path == null ? null : Find(path);
			if (go == null)
				return "not found: " + path;
			var data = new PointerEventData(null);
			var button = go.GetComponent<Button>();
			// && before ||: refused when a Button is non-interactable, or when an ancestor
			// CanvasGroup blocks it.
			if (button != null && !button.interactable || Blocked(go, go.GetComponent<Selectable>() != null))
				return "not interactable: " + path;
			if (button != null)
				Send(() => button.OnPointerClick(data));
			else
			{
				var handlers = go.transform.GetComponents<IPointerClickHandler>();
				var downs = go.transform.GetComponents<IPointerDownHandler>();
				if (handlers.Length == 0 && downs.Length == 0)
					return "nothing to tap: " + path;
				foreach (var down in downs)
					Send(() => down.OnPointerDown(data));
				foreach (var handler in handlers)
					Send(() => handler.OnPointerClick(data));
			}
			Engine.Run(SETTLE);
			return "tapped " + path;
		}

		/// <summary>
		/// The first line lists the loaded scene names. Then comes the subtree at path, or every
		/// active root. TrimEnd drops the final newline.
		/// </summary>
		private static string Show(string path)
		{
			var sb = new StringBuilder("scenes:");
			for (int i = 0; i < SceneManager.sceneCount; i++)
				sb.Append(' ').Append(SceneManager.GetSceneAt(i).name);
			sb.AppendLine();
			if (path != null)
			{
				var go = Find(path);
				if (go == null)
					return sb.Append("not found: ").Append(path).ToString();
				Describe(sb, go.transform, 0);
			}
			else
			{
				foreach (var root in Roots())
					if (root.activeInHierarchy)
						Describe(sb, root.transform, 0);
			}
			return sb.ToString().TrimEnd();
		}

		/// <summary>
		/// Indents two spaces per depth. Text is quoted with line breaks flattened and its colour
		/// appended only when not white, the sprite name goes in brackets, and a slider value shows
		/// at most two decimals (0.5 prints "0.5"). Children are listed only when activeSelf.
		/// </summary>
		private static void Describe(StringBuilder sb, Transform t, int depth)
		{
			sb.Append(new string(' ', depth * 2)).Append(t.name);
			var text = t.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
			{
				sb.Append(" \"").Append(text.text.Replace("\r", "").Replace("\n", " ")).Append('"');
				var color = ColorUtility.ToHtmlStringRGB(text.color);
				if (color != "FFFFFF")
					sb.Append(" {#").Append(color).Append('}');
			}
			var image = t.GetComponent<Image>();
			if (image != null && image.sprite != null)
				sb.Append(" [").Append(image.sprite.name).Append(']');
			var button = t.GetComponent<Button>();
			if (button != null)
				sb.Append(button.interactable ? " (button)" : " (button, disabled)");
			var slider = t.GetComponent<Slider>();
			if (slider != null)
				sb.Append(" (slider ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(')');
			sb.AppendLine();
			foreach (Transform child in t)
				if (child.gameObject.activeSelf)
					Describe(sb, child, depth + 1);
		}
	}
}
