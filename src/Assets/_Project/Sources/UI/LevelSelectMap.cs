/*
 * Builds the level select map, pairing each LevelItem slot with the level at the same index in
 * LevelManager. Setup first shows every button's stars, difficulty badge and lock as last seen,
 * without animation. It then queues animations for anything new: gained stars, higher badges, a
 * newly reached level unlocking, and the counter of the next lock. Paths between buttons are
 * chains of nodes placed one by one by RevealPath. When the queue finishes, progress is saved if a
 * queued step changed it, and onSetupComplete fires.
 */
using UnityEngine;
using App;
using Sound;
using LorvaTor;
using DG.Tweening;
using LorvaTor.Injection;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI
{
	public class LevelSelectMap : MonoBehaviour
	{
		[Inject(false)]
		private Hub hub;
		[Inject(false)]
		private GameSound sound;
		[Inject(false)]
		private LevelManager levelManager;

		[Header("General")]
		public Transform buttons;
		public ActionQueue animQueue;
		public ActionQueueScroller mapScroll;
		public RectTransform pathContainer;
		public LevelPathItem itemPrefab;
		public Sprite[] spriteBank;
		public AudioClip[] clipBank;
		public LevelItem[] levels;
		/// <summary>
		/// Set by queued steps that change saved state, such as shown stars or the seen flag;
		/// checked when setup completes.
		/// </summary>
		private bool hasToSave = false;
		[ReadOnly]
		public bool setupDone;

		public bool testDrawAll;

		public int totalStars = 0;
		public int totalPastStars = 0;
		/// <summary>
		/// Star count shown on the next lock's counter; starts at the past total and rises by one
		/// per animated star.
		/// </summary>
		public int totalDisplayedStars = 0;

		public SelectLevelEvent onLevelSelect = new SelectLevelEvent();

		[Header("Paths")]
		public int unitsPerPathNode = 10;
		public Vector3 posOffset = Vector2.zero;
		public UnityEvent onSetupComplete = new UnityEvent();
		public UnityEvent onAddStar = new UnityEvent();

		[ReadOnly]
		public int nextUnlockable = -1;

		/// <summary>
		/// Screen-width factor, 1000 divided by the width; path spacing and curve offsets are
		/// divided by it, so a 2000-pixel screen (modif 0.5) doubles them.
		/// </summary>
		private float modif = 1;

		public class SelectLevelEvent : UnityEvent<Level>
		{
		}

		[System.Serializable]
		public class LevelItem
		{
			public LevelSelectButton levelButton;
			[Header("Path leading to the next item")]
			public AnimationCurve xCurve;
			public AnimationCurve yCurve;
			public float xVariance;
			public float yVariance;
			[System.NonSerialized]
			public Level level;
			[System.NonSerialized]
			public SelectLevelEvent onClick = new SelectLevelEvent();

			public void Init (Level level, LevelItem previousItem)
			{

                this.level = level;

				levelButton.onClick.AddListener (OnClick);
			}

			/// <summary>
			/// Maps summed stars to a badge level of 0 to 2: 5 stars gives floor(1.67) = 1, and 9
			/// or more clamps to 2.
			/// </summary>
			public int GetDifficulty (bool basedOnPastStars = false)
			{
				int dif = 0;
				int starNumber = GetStars (basedOnPastStars);
				dif = Mathf.FloorToInt (Mathf.Clamp (starNumber / 3f, 0, 2));

				return dif;
			}

			public void ShowDifficulty (bool pastStarsOnly, bool animated, UnityAction onComplete = null)
			{
				int dif = GetDifficulty (pastStarsOnly);
				levelButton.ShowDifficulty (dif, animated, onComplete);
			}

			public bool HasNewDifficulty ()
			{
				if (GetDifficulty (true) < GetDifficulty (false))
					return true;
				return false;
			}

			public int GetStars (bool pastStarsOnly = false)
			{
                int stars = 0;
				foreach (var diffParam in level.difficulties) {
					if (pastStarsOnly)
						stars += diffParam.state.pastStars;
					else
						stars += diffParam.stars;
				}

				return stars;
			}

			public void ShowStars (bool pastStarsOnly, bool animated, UnityAction onComplete = null, UnityAction onAddStar = null)
			{
				int starNumber = GetStars (pastStarsOnly);
				levelButton.ShowStars (starNumber, animated, onComplete, onAddStar);

				// Current stars are copied into pastStars, so the next setup treats them as
				// already seen and won't animate them again.
				if (!pastStarsOnly) {
					foreach (var diffParam in level.difficulties)
						diffParam.state.pastStars = diffParam.stars;
				}
			}

			public bool HasNewStars ()
			{
				if (GetStars () != GetStars (true))
					return true;
				return false;
			}

			public bool IsLocked (int totalStars)
			{
                return (totalStars < level.starsRequired);
			}

			public void ShowLock (bool locked, bool animated, UnityAction onComplete = null)
			{
				levelButton.SetLock (locked, animated, onComplete);
			}

			public bool HasNeverBeenSeen ()
			{
				return level.difficulties [0].state.neverSeenBefore;
			}

			public void SetAsSeen ()
			{
				level.difficulties [0].state.neverSeenBefore = false;
			}

			public void OnClick ()
			{
				onClick.Invoke (level);
			}

			public void Highlight (bool state)
			{
				if (state) {
					levelButton.HighlightOn (true);
				} else {
					levelButton.HighlightOff ();
				}
			}
		}

		void Awake ()
		{
            setupDone = false;

            // Setup starts the queue itself with Play once every step is queued.
            animQueue.AutoPlay = false;
			if (Screen.width != 0) {
				modif = 1000f / Screen.width;
			}
			
		}

		// Use this for initialization
		void Start ()
		{
			if (testDrawAll)
				TestDrawAll ();

			Injector.Inject (this);
		}

		private void TestDrawAll ()
		{
			Debug.LogWarning ("TESTdraw");
			
			for (int i = 0; i < levels.Length - 1; i++) {
				RevealPath (i, 0, null, false);
			}

			foreach (var lvl in levels) {
				lvl.levelButton.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Runs once; it can serve as a listener of the hub's onAllSectionsLoaded, and removes
		/// itself there.
		/// </summary>
		public void Setup ()
		{
			if (setupDone)
				return;

			if (hub != null)
				hub.onAllSectionsLoaded.RemoveListener (Setup);

			for (int i = 0; i < levels.Length; i++) {
				InitItem (i);
			}

			totalStars = GetCurrentStars (false);
			totalPastStars = GetCurrentStars (true);

			totalDisplayedStars = totalPastStars;
			
			ClearAllPaths ();

            hasToSave = false;
			SetItemStates ();
			DrawAllPaths ();

			if (animQueue.Count () > 0) {
				animQueue.Play ();
				animQueue.onQueueCompleted.AddListener (OnCompleteSetup);
			} else {
				OnCompleteSetup ();
			}
		}
		
		private void InitItem (int index)
		{
			var item = levels [index];
			LevelItem previousItem = null;

			if (index > 0) {
				previousItem = levels [index - 1];
			}
			// LevelItem slots and levelManager.levels are paired by index, so both lists must be
			// in the same order.
			item.Init (levelManager.levels [index], previousItem);
			item.onClick.AddListener (OnLevelSelect);
		}

		private void SetItemStates ()
		{
			LevelItem previous = null;

			bool nextIsLocked = false;
			bool init = true;

			int nextUnlockableByPastStars = -1;
			int nextUnlockableByStars = -1;

			LevelItem lastItemWhichHas0Stars = null;

			// Finds the first stopping index, once by past and once by current stars. A level
			// stops progress if the total is below its requirement or the level before it has zero
			// stars on its first difficulty: if index 2 has none, index 3 is the stop.
			for (int i = 0; i < levels.Length; i++) {
				LevelItem item = levels [i];

				if (nextUnlockableByPastStars == -1) {
					if ((lastItemWhichHas0Stars != null && lastItemWhichHas0Stars.level.difficulties [0].state.pastStars == 0)
						|| item.IsLocked (totalPastStars)) {
						nextUnlockableByPastStars = i;
					}
				}

				if (nextUnlockableByStars == -1) {
					if ((lastItemWhichHas0Stars != null && lastItemWhichHas0Stars.level.difficulties [0].state.stars == 0)
						|| item.IsLocked (totalStars)) {
						nextUnlockableByStars = i;
					}
				}

				lastItemWhichHas0Stars = item;
			}

			// The displayed stop uses past stars, so its counter and scroll reflect what was seen
			// last time before new stars animate in.
			nextUnlockable = nextUnlockableByPastStars;

			if (nextUnlockable >= 0) {
				levels [nextUnlockable].levelButton.SetStarCounter (
					totalDisplayedStars, levels [nextUnlockable].level.starsRequired, false);
				levels [nextUnlockable].levelButton.ShowLockIcon (false);

				if (nextUnlockable > 0) {
					mapScroll.FastScrollTo (levels [nextUnlockable - 1].levelButton.GetComponent<RectTransform> ());
				}
			}

			for (int i = 0; i < levels.Length; i++) {
				LevelItem item = levels [i];

				// Only levels before the past-star stop, or all levels when there is none, show
				// stars: the past count first, then a queued rise to the current count.
				if (i < nextUnlockable || nextUnlockable == -1) {
					item.ShowStars (true, false);
					if (item.HasNewStars ()) {
						animQueue.Add (() => {
							item.ShowStars (false, true, animQueue.EndItem, AddDisplayedStar);
                            hasToSave = true;
                        }, item.levelButton.transform);
					}
				}

				item.ShowDifficulty (true, false);
				if (item.HasNewDifficulty ())
					animQueue.Add (() => {
						item.ShowDifficulty (false, true, animQueue.EndItem);
					}, item.levelButton.transform);

				// At or beyond the current-star stop stays locked; the past-star stop, if never
				// seen, starts locked and queues a path reveal followed by an animated unlock;
				// everything else unlocks at once.
				if (i >= nextUnlockableByStars && nextUnlockableByStars != -1) {
					nextIsLocked = true;
					item.ShowLock (true, false);
				} else if (i == nextUnlockable && item.HasNeverBeenSeen ()) {
					item.ShowLock (true, false);
					init = false;

					// Copies i, since the lambda would otherwise capture the shared for-loop
					// variable and see its final value when the queue runs.
					int index = i;
					if (i >= 1)
						animQueue.Add (() => {
							RevealPath (index - 1, 0, null, true);
						}, item.levelButton.transform);
					
					animQueue.Add (() => {
						item.SetAsSeen ();
                        hasToSave = true;
						item.ShowLock (false, true, animQueue.EndItem);
					}, item.levelButton.transform);

				} else {
					item.ShowLock (false, false);
					previous = item;
				}
			}

			// If the current-star stop's lock icon isn't showing yet, a queued step shows it, then
			// animates its counter and ends the queue item.
			int next = nextUnlockableByStars;
			
			if (next >= 0) {

				var targetItem = levels [next];
				if (!targetItem.levelButton.lockIconVisible) {
					
					animQueue.Add (() => {
						
						targetItem.levelButton.ShowLockIcon (true, () => {
							targetItem.levelButton.SetStarCounter (totalDisplayedStars, levels [next].level.starsRequired, true, animQueue.EndItem);
						});
						
					}, targetItem.levelButton.transform);
				}
			}


			// Highlights the last unlocked level only when no newly reached level is being
			// revealed and some level remains locked.
			if (init && previous != null && nextIsLocked)
				previous.Highlight (true);
			
		}

		public void OnLevelSelect (Level level)
		{
			onLevelSelect.Invoke (level);
		}
		
		private void OnCompleteSetup ()
		{
			animQueue.onQueueCompleted.RemoveListener (OnCompleteSetup);
            if (hasToSave)
                Save();
			setupDone = true;
			onSetupComplete.Invoke ();
		}

		private void AddDisplayedStar ()
		{
			totalDisplayedStars++;
			
			if (nextUnlockable >= 0)
				levels [nextUnlockable].levelButton.SetStarCounter (totalDisplayedStars, levels [nextUnlockable].level.starsRequired, false);
			
			onAddStar.Invoke ();
		}

		
		private void DrawAllPaths ()
		{
			for (int i = 0; i < levels.Length - 1; i++) {
				// Draws static paths only into buttons that are not currently locked; path i runs
				// from button i to button i + 1.
				if (levels [i + 1].levelButton != null && !levels [i + 1].levelButton.currentLock)
					RevealPath (i, 0, null, false);
			}
		}

		/// <summary>
		/// Places one node at the given progress along the line between two buttons, shifted by the
		/// item's x and y curves times their variance; the node's onComplete calls back here,
		/// chaining nodes until progress reaches 1.
		/// </summary>
		public void RevealPath (int levelButtonIndex, float progress, LevelPathItem previousNode, bool animated)
		{
			if (levelButtonIndex >= levels.Length) {
				return;
			}
            var cLevel = levels [levelButtonIndex];
            if (previousNode != null)
				previousNode.onComplete.RemoveAllListeners ();

			Vector3 startPos = levels [levelButtonIndex].levelButton.transform.position + posOffset;
			Vector3 endPos = levels [levelButtonIndex + 1].levelButton.transform.position + posOffset;

			Vector3 diffVec = (endPos - startPos);

			Vector3 pos = startPos + diffVec * progress
			               + Vector3.right * cLevel.xCurve.Evaluate (progress) * cLevel.xVariance / modif 
			               + Vector3.up * cLevel.yCurve.Evaluate (progress) * cLevel.yVariance / modif;

			// The chain ends here; in animated mode it also ends the queue item that started the
			// reveal.
			if (progress >= 1) {
				if (animated)
					animQueue.EndItem ();
				return;
			}

			// Step is (unitsPerPathNode / modif) over the button distance: 200 units apart, 10
			// units per node and modif 1 give 0.05, about 20 nodes.
			progress += 1.0f / (diffVec.magnitude / (unitsPerPathNode / modif));

			if (clipBank.Length > 0 && sound != null && animated)
				sound.PlayIn (clipBank [Random.Range (0, clipBank.Length)]);


			LevelPathItem newItem = Instantiate (itemPrefab.gameObject).GetComponent<LevelPathItem> ();
			newItem.transform.SetParent (pathContainer);

			newItem.transform.position = pos;

			if (spriteBank.Length > 0 && newItem.GetComponent<Image> ()) {
				newItem.GetComponent<Image> ().sprite = spriteBank [Random.Range (0, spriteBank.Length)];
			}

			newItem.onComplete.AddListener (RevealPath);
			newItem.Init (levelButtonIndex, progress, animated);
		}

		private void ClearAllPaths ()
		{
			if (pathContainer == null)
				return;
			
			// Destroy is deferred to the end of the frame, so the child count stays the same and
			// indexing visits every child.
			for (int i = 0; i < pathContainer.childCount; i++) {
				Destroy (pathContainer.GetChild (i).gameObject);
			}
		}

		private int GetCurrentStars (bool basedOnPastStars)
		{
			int stars = 0;

			foreach (var item in levels) {
				stars += item.GetStars (basedOnPastStars);
			}

			return stars;
		}

		public int GetPastStars ()
		{
			return totalPastStars;
		}

		public int GetPresentStars ()
		{
			return totalStars;
		}

		public int GetTotalStars ()
		{
			return (levels.Length * 9);
		}

		private int GetNextUnlockable (bool basedOnPastStars)
		{
			int stars = totalStars;

			if (basedOnPastStars)
				stars = totalPastStars;

			for (int i = 0; i < levels.Length; i++) {
				if (levels [i].IsLocked (stars) && levels [i].HasNeverBeenSeen ())
					return i;
			}

			return -1;
		}

		private void Save ()
		{
			if (levelManager != null) {
				levelManager.Save ();
			}
		}
	}
}
