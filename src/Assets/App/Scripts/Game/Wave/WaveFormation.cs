/*
 * Gives each wave unit an offset from the path by its index in the spawn, using the shape in type
 * and the spacing in distance; None and unknown shapes give zero. Also declares UnityEvent types
 * for spawns and waves.
 */
using UnityEngine;
using DG.Tweening;
using LorvaTor;
namespace App
{
	// Reprensent a way to spawn wave units
	public class WaveFormation : ScriptableObject
	{
		public WaveFormationType type = WaveFormationType.None;

		public float distance = 0.5f;	

		public enum WaveFormationType
		{
			None,
			Line,
			Wall,
			Star,
			Sinus
		}

		// Offset from the Path
		public Vector3 GetOffset (int index, int total)
		{
			switch(type)
			{

				case WaveFormationType.Line:
				{
					return GetLineOffset(index, total);
				}
				case WaveFormationType.Wall:
				{
					return GetWallOffset(index, total);
				}
				case WaveFormationType.Star:
				{
					return GetStarOffset(index, total);
				}
				case WaveFormationType.Sinus:
				{
					return GetSinusOffset(index, total);
				}
			}
			return default(Vector3);
		}

		public Vector3 GetLineOffset (int index, int total)
		{
			return new Vector3(0, 0, -index * distance ); 
		}

		public Vector3 GetWallOffset (int index, int total)
		{
			// Centres the row: with 3 units and distance 0.5, offsets run -0.5, 0 and 0.5 on x.
			float sideToSpawn = (total-1) * distance * 0.5f;
			return new Vector3((index * distance - sideToSpawn), 0, 0 ); 
		}

		public Vector3 GetStarOffset (int index, int total)
		{
			// Index 0 takes the centre and 1 to 4 the diagonal corners; any later index also falls
			// back to the centre.
			if (index == 1)
			{
				return new Vector3(-distance, 0, -distance); 
			}

			if (index == 2)
			{
				return new Vector3(-distance, 0, distance); 
			}

			if (index == 3)
			{
				return new Vector3(distance , 0, -distance); 
			}

			if (index == 4)
			{
				return new Vector3(distance , 0, distance); 
			}
				
			return default(Vector3);
		}

		public Vector3 GetSinusOffset (int index, int total)
		{
			// The sine of the index in radians sways x, with amplitude capped at 1, while z steps
			// back as in Line.
			return new Vector3(Mathf.Sin(index) * Mathf.Min(1,distance), 0, -index * distance); 
		}
	}

	// Behaviours ------------------------
	public class SpawnEvent : UnityEngine.Events.UnityEvent<UnityEngine.Transform[]>{}
	public class WaveEvent : UnityEngine.Events.UnityEvent<Wave>{}
	public class WaveReadyEvent : UnityEngine.Events.UnityEvent<Wave>{}
}
