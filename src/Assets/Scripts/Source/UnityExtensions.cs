/*
 * Unity object helpers for telling a destroyed object from an unassigned one, finding a child by
 * name, and destroying all children.
 */
using UnityEngine;

namespace LorvaTor
{
	public static class UnityExtensions
	{
		public static bool IsDestroyed(this GameObject gameObject)
		{
			// Unity's == reports a destroyed object as null while the reference is still set, so
			// an unassigned reference gives false.
			return gameObject == null && !ReferenceEquals(gameObject, null);
		}

		public static Transform GetChildByName( this Transform transform, string gameObjectName, bool recursive = false )
		{
			int cnt = transform.childCount;
			Transform child = null;

			for( int i = 0; i < cnt; ++i )
			{
				child = transform.GetChild( i );

				if( child.gameObject.name == gameObjectName )
					return child;

				if( recursive && child.childCount > 0 )
				{
					// The search is depth-first, so a match inside an earlier child wins over a
					// later sibling.
					child = GetChildByName( child, gameObjectName, true );
					if( child != null ) return child;
				}
			}

			return null;
		}

		public static void Clear( this Transform transform )
		{
			int cnt = transform.childCount;
			while( cnt-- > 0 )
				Object.Destroy( transform.GetChild( cnt ).gameObject );
		}
	}
}
