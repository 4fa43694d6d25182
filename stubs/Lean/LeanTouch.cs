// Stand-in for Lean Touch's LeanTouch (Lean Touch, not available here).
using System;
using UnityEngine;

namespace Lean
{
	/// <summary>
	/// Gestures come only from the Simulate methods, never from real touches.
	/// </summary>
	public class LeanTouch : MonoBehaviour
	{
		public static event Action<LeanFinger> OnFingerSwipe, OnFingerUp;
		public static event Action<float> OnPinch;
		static bool fresh;

		public static Vector2 DragDelta { get; private set; }

		static LeanTouch()
		{
			Engine.onUpdate += () =>
			{
				if (fresh)
					fresh = false;
				else
					DragDelta = Vector2.zero;
			};
		}

		public static void SimulateSwipe(Vector2 delta)
		{
			var finger = new LeanFinger { SwipeDelta = delta };
			if (OnFingerUp != null)
				OnFingerUp(finger);
			if (OnFingerSwipe != null)
				OnFingerSwipe(finger);
		}

		public static void SimulateDrag(Vector2 delta)
		{
			DragDelta = delta;
			fresh = true;
		}

		public static void SimulatePinch(float scale)
		{
			if (OnPinch != null)
				OnPinch(scale);
		}
	}
}
