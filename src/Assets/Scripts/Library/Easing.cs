/*
 * Easing curves that map t in 0..1 to progress. They can be looked up by name, either from this
 * class's own Ease enum or from DOTween's Ease.
 */
using UnityEngine;
using System;

namespace LorvaTor
{
	public static class Easing
	{
		public delegate float Method( float t );

		public enum Ease
		{
			SineOut,
			SineInOut,
			QuintInOut
		}

		public static float Interpolate( float start, float end, float t, Method method )
		{
			return start + ( end - start ) * method( t );
		}

		public static Method Get( Ease ease )
		{
			// The lookup works by reflection on the enum name, so each Ease member needs a public
			// static method of the same name in this class.
			return (Method)Delegate.CreateDelegate( typeof( Method ), typeof( Easing ).GetMethod( ease.ToString() ) );
		}

		public static Method Get( DG.Tweening.Ease ease )
		{
			string name = ease.ToString();
			foreach( string direction in new[] { "InOut", "In", "Out" } )
			{
				if( name.StartsWith( direction ) )
				{
					// Moves the direction prefix to the end, so DOTween's InOutSine becomes
					// SineInOut, which matches the names here.
					name = name.Substring( direction.Length ) + direction;
					break;
				}
			}

			Ease result;
			if( !Enum.TryParse( name, out result ) )
			{
				Debug.LogWarning( "Easing not available: " + ease );
				// Names with no matching member, such as InSine turned into SineIn, log a warning
				// and fall back on the default easing.
				return Tween.defaultEasing;
			}

			return Get( result );
		}

		public static float SineOut( float t )
		{
			return Mathf.Sin( t * Mathf.PI / 2 );
		}

		public static float SineInOut( float t )
		{
			return ( 1 - Mathf.Cos( t * Mathf.PI ) ) / 2;
		}

		public static float QuintOut( float t )
		{
			return 1 - Mathf.Pow( 1 - t, 5 );
		}

		public static float QuintInOut( float t )
		{
			// Quintic in-out: t = 0.25 gives 16 × 0.25^5 = 0.0156, and t = 0.75 gives 1 − 0.5^5 /
			// 2 = 0.984.
			return t < 0.5f ? 16 * Mathf.Pow( t, 5 ) : 1 - Mathf.Pow( 2 - 2 * t, 5 ) / 2;
		}
	}
}
