// Stand-in for Unity Standard Assets' BlurOptimized image effect (Unity Standard Assets, not available here).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize = 3f;
	}
}
