using System;
using UnityEngine;
using DG.Tweening;

namespace UI
{
	// One dot of the dotted path between two levels of the map
	public class LevelPathItem : MonoBehaviour
	{
		public class PathEvent
		{
			private Action<int, float, LevelPathItem, bool> listeners;

			public void AddListener (Action<int, float, LevelPathItem, bool> listener)
			{
				listeners += listener;
			}

			public void RemoveAllListeners ()
			{
				listeners = null;
			}

			public void Invoke (int index, float progress, LevelPathItem item, bool animated)
			{
				if (listeners != null)
					listeners (index, progress, item, animated);
			}
		}

		public float popTime = 0.08f;

		public PathEvent onComplete = new PathEvent ();

		private int index;
		private float progress;
		private bool animated;

		public void Init (int index, float progress, bool animated)
		{
			this.index = index;
			this.progress = progress;
			this.animated = animated;

			if (!animated) {
				Complete ();
				return;
			}

			transform.localScale = Vector3.zero;
			transform.DOScale (1f, popTime).SetEase (Ease.OutBack).OnComplete (Complete);
		}

		private void Complete ()
		{
			onComplete.Invoke (index, progress, this, animated);
		}
	}
}
