using System;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using Sound;
#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI
{
	public class PackPopup : BasePopupScene
	{
		public const string SCENE = "PackPopup";
		
		[Inject(false)]
		private App.PackManager packs;
		[Inject (false)]
		private App.Workshop workshop;
		[Inject(false)]
		private App.Wallet wallet;
		[Inject(false)]
		private GameSound gameSound;

		public PackPopupIntro intro;
		public RectTransform overlay;
		public Image splats;
		public VfxRenderer vfxRenderer;

		[Header("Items")]
		public RectTransform itemContainer;
		public PackPopupItem itemPrefab;
		public PackPopupItem currentItem;

		[Header("Audio")]
		public AudioClip clipIntro;
		public float clipIntroDelay;
		public AudioClip clipNextItem;
		public float clipNextItemDelay;

		[ReadOnly]
		public bool fromShop;
		[ReadOnly]
		public App.PackContents contents;
		[ReadOnly]
		public App.PackItem packItem;
		
		private ResourceEffect resourceFx;
		private MainResources mainResources;
		
		private int itemIndex = -1;

		protected override void Awake ()
		{
			base.Awake();
			container.transform.localScale = Vector3.zero;
			RemoveCurrent();
			mainResources = FindObjectOfType<MainResources>();
		}


		private void RemoveCurrent()
		{
			if (currentItem != null)
            {
                Destroy(currentItem.gameObject);
            }
            currentItem = null;
		}

		protected override void ShowTransition(Action onComplete)
		{
			// Don't show anything
		}

		public void SetPack (App.PackItem packItem, Image packImage, bool fadePack, PopupBackground.BGColor bgColor = PopupBackground.BGColor.autoDetect)
		{
			this.packItem = packItem;
			contents = packItem.contents;
			
            RemoveCurrent();

			itemIndex = -1;
			background.SetColor(bgColor);
			gameObject.SetActive(true);

			intro.Animate(packItem.packRef, packImage, fadePack);
			intro.onComplete.AddListener(OnIntroComplete);
			Audio(clipIntro, 1, clipIntroDelay);
		}
		

		private void OnIntroComplete ()
		{
			NextItem();
		}


		public void OnTriggerClick ()
		{
			if (currentItem != null) {
				currentItem.Hide();
			}
		}


		private PackPopupItem CreateItem ()
		{
			var instance = Instantiate(itemPrefab.gameObject).GetComponent<PackPopupItem>();
			instance.transform.SetParent(itemContainer, false);
			return instance;
		}


		// And state-machine goes here....
		private void NextItem()
		{
			// Show next unit
			itemIndex ++;
			if (itemIndex >= contents.uniqueItems.Count) {
				ShowSoft();
				return;
			}

			var unitRef = contents.uniqueItems[itemIndex];
			if (unitRef is App.UnitType) {
				ShowUnit(unitRef as App.UnitType);
			}
			else {
				Debug.LogError("Unsupported: "+unitRef);
				NextItem();
			}
		}


		private void ShowUnit (App.UnitType unit)
		{
			currentItem = CreateItem();
			currentItem.Set(unit, contents.uniqueItemsCount[unit], workshop.GetItem(unit), workshop.GetBonusItemCost(unit));
			currentItem.onComplete.AddListener(NextItem);
			
			FX();
			Audio(clipNextItem, 1, clipNextItemDelay);
		}


		private void ShowSoft()
		{
			if (contents.soft <= 0) {
				ShowHard();
				return;
			}
			currentItem = CreateItem();
			currentItem.Set(App.Store.Resource.soft, contents.soft);
			currentItem.onHide.AddListener(() => { ResourceFX(); });
			currentItem.onComplete.AddListener(ShowHard);
			
			FX();
			Audio(clipNextItem, 1, clipNextItemDelay);
		}
		
		private void ShowHard()
		{
			if (contents.hard <= 0) {
				Complete();
				return;
			}
			currentItem = CreateItem();
			currentItem.Set(App.Store.Resource.hard, contents.hard);
			currentItem.onHide.AddListener(() => { ResourceFX(); });
			currentItem.onComplete.AddListener(Complete);
			
			FX();
		}

		private void ResourceFX()
		{
			if (mainResources == null)
			{
				Debug.LogWarning("Resource FX only when mainResources are loaded");
				return;
			}
			if (currentItem != null && currentItem.isResource)
			{
				resourceFx = mainResources.Animate(currentItem.resource, currentItem.amount, (int) wallet.Get(currentItem.resource), transform, overlay);
			}
		}


		private void FX ()
		{
			vfxRenderer.Show();
			window.Flash(0.55f);
			Animations.feedback.PopScale(splats.transform, 0.5f, 0.8f, null, 1f, true);
		}


		private void Complete()
		{
			Animations.DelayCallTo(visibility.Hide, 0.20f, transform);
		}


		protected override void OnHide () {
			base.OnHide();
			packItem.isOpening = false;
			if (currentItem != null) {
				currentItem.Hide();
			}
		}


		protected override void OnHideComplete () {
			if (packItem != null) {
				packItem.OpenComplete();
			}
			if (resourceFx != null) {
				resourceFx.MoveTo(mainResources.transform.parent);
			}
			
			base.OnHideComplete();
		}


		private void Audio(AudioClip clip, float volume = 1f, float delay = 0)
        {
            if (gameSound == null || clip == null) {
                return;
            }
			
			if (delay > 0)
			{
				Delay.DelayCallTo(() =>
				{
					gameSound.PlayUI(clip, volume);
				}, delay, transform);
			} else {
				gameSound.PlayUI(clip, volume);
			}

        }
		

		public override void Escape ()
		{
			OnTriggerClick();
		}

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		private static void OnRuntimeInitialized()
		{
			if (SceneManager.GetActiveScene().name == SCENE) {
				SceneManager.LoadScene("Packs", LoadSceneMode.Single);
				Delay.DelayCallTo(() =>
				{
					FindObjectOfType<Packs>().list.items[1].button.OnPointerClick(null);
				}, 1f, null);
			}
		}
	}
}
