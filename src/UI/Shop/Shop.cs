/*
 * Shop hub section holding the packs, hard and soft lists; it forwards each assigned list's
 * notification events to NotificationAdd and preloads the free-video placement once the section
 * has been shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using App;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
	public class Shop : HubSection {

		public const int SECTION_INDEX = 0;

		[Inject(false)]
		[HideInInspector]
		public Store store;

		[Header("Shop")]

		public ShopList packs;
		public ShopList hard;
		public ShopList soft;

		#region Tapjoy
		[Inject(false)]
		private TapjoyPlacements tapjoyPlacements;
		#endregion

		protected override void Awake() {
			base.Awake();

			if (packs != null) packs.onNotificationAdd.AddListener(NotificationAdd);
			if (hard != null) hard.onNotificationAdd.AddListener(NotificationAdd);
			if (soft != null) soft.onNotificationAdd.AddListener(NotificationAdd);
		}

		// Called when the Shop has been shown
		public override void ShowComplete() {
			base.ShowComplete();

			tapjoyPlacements.Preload(TapjoyPlacementType.ShopFreeVideo);
		}

		protected override void Start() {
			base.Start();
		}


		#region Public

		public void ScrollTo(ShopList list){
			float scrollTo = 0;
			// Hard tweens the scroll position to 1, packs to 0.5, and any other list, such as
			// soft, to 0, over 0.6 seconds.
			if (list==hard) scrollTo = 1;
			else if (list==packs) scrollTo = 0.5f;
			
			DOTween.To(()=> verticalScroll.verticalNormalizedPosition, x=> verticalScroll.verticalNormalizedPosition = x, scrollTo, 0.6f)
			.SetEase(Ease.InOutQuad);
		}

		#endregion
	}

}
