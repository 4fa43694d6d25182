using LorvaTor;
using UnityEngine;

namespace App
{
	// Circle on the ground showing how far a tower reaches
	public class RangeVFX : MonoBehaviour
	{
		[ReadOnly]
		public float diameter;

		public void SetSize(float diameter)
		{
			this.diameter = diameter;
			transform.localScale = new Vector3(diameter, 1, diameter);
		}
	}
}
