/*
 * RectTransform extensions; the anchor pair keeps a static table of saved anchored positions for
 * each transform.
 */
using System.Collections.Generic;
using UnityEngine;
namespace UI 
{
	public static class AnimationHelper 
	{
		static Dictionary<RectTransform, Vector2> anchors = new Dictionary<RectTransform, Vector2>();

		/// <summary>
		/// The first call records the current position; each later call moves the target back to it
		/// until ClearAnchor drops the entry.
		/// </summary>
		public static void ResetAnchor( this RectTransform target ){
			Vector2 anchor;
			if(anchors.TryGetValue(target, out anchor)) target.anchoredPosition = anchor;
			else anchors.Add(target, target.anchoredPosition);
		}
		public static void ClearAnchor( this RectTransform target ){
			anchors.Remove(target);
		}
		public static Vector3 ScreenPosition( this RectTransform target ){
			return target.position;
		}
		public static Vector2 ViewportPosition( this RectTransform target ){
			var position = target.ScreenPosition();
			return new Vector2(position.x / Screen.width, position.y / Screen.height);
		}
	}
}
