/*
 * Offers a pack-related reward in exchange for watching a rewarded video. It preloads the
 * placement on Awake, raises onVideoWatched on success and closes itself on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using App;

using I2.Loc;
using LorvaTor.Injection;

namespace UI {
	public class WinDoublePackPopup : BasePopupScene {

		// Constants
		public const string SCENE = "WinDoublePackPopup";

		// Components
		[Header("Layout")]
		public Localize title;
		public Localize description;
		public Image packIcon;

		// Public
		public UnityEvent onVideoWatched = new UnityEvent();

		// Inject
		[Inject(false)] TapjoyPlacements tapjoyPlacements;

		// Internal
		bool watchVideo;


		protected override void Awake () {
			base.Awake();
			// The injected tapjoyPlacements field is used on the next line, so injection must run
			// first.
			Injector.Inject(this);
			tapjoyPlacements.Preload(TapjoyPlacementType.LevelWinFreePack);
		}

		public void WatchVideo () {
			tapjoyPlacements.Show(TapjoyPlacementType.LevelWinFreePack, () => onVideoWatched.Invoke(), () => Close(), true);
		}
	}
}
