/*
 * Shuffles a list in place using the Fisher–Yates method and Unity's Random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor
{
	public static class ListExtensions
	{
		public static void Shuffle<T>(this List<T> list)
		{
			for( int i = list.Count - 1; i > 0; i-- )
			{
				// The int max of Random.Range is exclusive, so j runs from 0 to i and an item may
				// stay where it is.
				int j = Random.Range( 0, i + 1 );
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}
	}
}
