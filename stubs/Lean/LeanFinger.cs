// Stand-in for Lean Touch's LeanFinger (Lean Touch, not available here).
using UnityEngine;

namespace Lean
{
	public class LeanFinger
	{
		public int Index;
		public Vector2 SwipeDelta;
	}
}
