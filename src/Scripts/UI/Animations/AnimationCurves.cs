/*
 * An empty ScriptableObject type, held by Animations.curves.
 */
using UnityEngine;
namespace UI 
{
	public class AnimationCurves : ScriptableObject 
	{
	}
}
