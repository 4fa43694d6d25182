// Stand-in for DOTween Pro's DOTweenAnimation component (DOTween Pro, not available here).
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public void DOKill()
		{
			DOTween.Kill(this);
		}
	}
}
