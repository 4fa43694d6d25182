/*
 * Follows its target in LateUpdate at a fixed offset, after targets have moved that frame. Show
 * places it and scales it in; Hide scales it out and then deactivates it.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
	// 3D arrow pointing at a world object, following it
	public class TutorialArrow : MonoBehaviour
	{
		public float showTime = 0.4f;

		private Transform target;
		private Vector3 offset;

		void Awake()
		{
			// Starts hidden until Show is called.
			gameObject.SetActive(false);
		}

		void LateUpdate()
		{
			if (target != null)
			{
				transform.position = target.position + offset;
			}
		}

		public void Show(Transform target, Vector3 rotation, Vector3 offset)
		{
			this.target = target;
			this.offset = offset;
			transform.rotation = Quaternion.Euler(rotation);
			transform.position = target.position + offset;
			// Any running show or hide tween is killed first, so a pending hide cannot deactivate
			// the arrow after this Show.
			transform.DOKill();
			transform.localScale = Vector3.zero;
			gameObject.SetActive(true);
			// SetUpdate(true) runs the tween on unscaled time, so it still plays while the game is
			// paused.
			transform.DOScale(Vector3.one, showTime).SetEase(Ease.OutBack).SetUpdate(true);
		}

		public void Hide()
		{
			target = null;
			transform.DOKill();
			transform.DOScale(Vector3.zero, showTime).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => gameObject.SetActive(false));
		}
	}
}
