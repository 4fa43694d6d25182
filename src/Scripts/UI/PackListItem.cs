/*
 * Shows one pack slot: the pack's icon, its localized title, an accelerate price and an unlock
 * timer. UpdateStatus reads the status from the bound PackItem. An unlocking pack is WAITING, with
 * timer and price; a pack ready to open is READY, shaking with VFX; any other pack is NORMAL.
 * Update polls the timer so a WAITING item moves on once time runs out. Wallet changes recolour
 * the price, and onVfxChange tells the list when VFX visibility flips.
 */
using System;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	[ExecuteInEditMode]
	public class PackListItem : BaseListItem
	{
		[Header("Package data")]
		public App.PackItem packItem;

		[Header("ITEM")]
		public Color amountColor;
		public TimerView timerView;
		public Text text;
		public Color unaffordableColor;

		/// <summary>
		/// Placeholders are title, amount, hex colour and size. For example, a 20-pt font gives
		/// size 14, since 20×0.7 rounded is 14.
		/// </summary>
		protected string titleFormat = "{0} <size={3}>x</size><color=#{2}>{1}</color>";

		[Header("VFX")]
		public RawImage vfxImage;
		/// <summary>
		/// ShowVFX sets this true at once, but HideVFX clears it only after the fade-out ends.
		/// </summary>
		[ReadOnly] public bool isVfxOn;
		[HideInInspector] public UnityEvent onVfxChange = new UnityEvent();

		[Inject(false)]
		private App.Localization localization;
		[Inject(false)]
		private App.Wallet wallet;
	

		/// <summary>
		/// defaultStatus must be set before base.Awake runs; Inject then fills the wallet and
		/// localization fields used later.
		/// </summary>
		protected override void Awake ()
		{
			defaultStatus = Status.NORMAL;
			base.Awake();
			Injector.Inject(this);
		}


		protected override void Start ()
		{
			base.Start();
			
			// Keeps the price colour in step with the balance; OnDestroy removes this listener.
			wallet.onChange.AddListener(UpdatePriceColor);

			// Re-shows VFX if it was already turned on before Start, for example by UpdateStatus
			// in OnEnable.
			if (isVfxOn)
			{
				ShowVFX();
			}
		}


		protected override void Update ()
		{
			base.Update();
			// Polls the timer so that a WAITING item is re-evaluated once remaining reaches zero.
			if (status == Status.WAITING && packItem.timer != null && packItem.timer.remaining <= 0f) {
				UpdateStatus();
			}
		}


		/// <summary>
		/// Skips null and the same pack. Otherwise it moves the onStartUnlock listener from the old
		/// pack to the new one, resets the scales (the Lerp of one with one is one) and hides VFX
		/// before refreshing the text and status.
		/// </summary>
		public void Init (App.PackItem pack)
		{
			if (packItem == pack || pack == null) {
				return;
			}

			if (packItem != null) {
				packItem.onStartUnlock.RemoveListener(OnStartUnlock);
			}
			packItem = pack;
			image.sprite = pack.packRef.icon;
			var finalScale = Vector3.one;
			image.rectTransform.localScale = finalScale;
			vfxImage.rectTransform.localScale = Vector3.Lerp(Vector3.one, finalScale, 0.5f);
			vfxImage.gameObject.SetActive(false);

			pack.onStartUnlock.AddListener(OnStartUnlock);

			OnAmountChange(pack);
			UpdateStatus();
		}


		/// <summary>
		/// Hides the price, fills the timer, and re-evaluates the status when the fill ends.
		/// </summary>
		public void AnimateAccelerate ()
		{
			SetPrice(0);
			timerView.AnimateFill().OnComplete(OnAccelerateComplete);
		}


		protected void OnAccelerateComplete ()
		{
			UpdateStatus();
		}


		protected void OnEnable()
		{
			UpdateStatus();
		}


		protected void OnDisable()
		{
			Notify(false);
		}


		protected void OnDestroy()
		{
			wallet.onChange.RemoveListener(UpdatePriceColor);
			if (packItem != null) {
				packItem.onStartUnlock.RemoveListener(OnStartUnlock);
			}
		}

		
		protected void OnAmountChange(App.PackItem pack)
		{
                UpdateText();
		}


		protected void OnStartUnlock(App.PackItem pack)
		{
                 UpdateStatus();
		}


		/// <summary>
		/// Unlocking packs return early after setting WAITING and clearing the shake and
		/// notification. READY and NORMAL both clear the price and notify, but only READY shakes;
		/// both reach SetFooter at the end.
		/// </summary>
		public override void UpdateStatus()
		{
			if (packItem == null)
            {
                return;
            }

			status = defaultStatus;

			if (packItem != null)
            {
				if (packItem.IsUnlocking())
                {
                    var timer = packItem.timer;
					status = Status.WAITING;
					timerView.SetState(timer);
					SetPrice(packItem.GetAcceleratePrice());
					SetFooter(status);
					StopShake();
                    Notify(false);
                    return;
				}
                if (packItem.IsReadyToOpen())
                {
                    status = Status.READY;
                    SetPrice(0);
                    AutoShake();
                    Notify(true);
                }
                else
                {
					status = Status.NORMAL;
					SetPrice(0);
					StopShake();
                    Notify(true);
				}
            }
			
			SetFooter(status);
		}


		/// <summary>
		/// The amount shown is always "1"; the size tag uses 70% of the text's font size.
		/// </summary>
		protected void UpdateText()
		{
			var titleString = App.Localization.Localize(App.Localization.GetPack(packItem.packRef)).ToUpper();
			var fontSize = Mathf.RoundToInt(text.fontSize * 0.7f);
			text.text = string.Format(titleFormat,
				titleString,
				"1",
				ColorUtility.ToHtmlStringRGB(amountColor),
				fontSize.ToString()
			);
		}


		/// <summary>
		/// A positive price pops the counter in only when it was inactive and not fully opaque.
		/// Zero or less fades it out and then deactivates it through OnResourceHidden.
		/// </summary>
		public void SetPrice (int price) 
		{
			if (price > 0) {
				counter.SetValue(price);
				UpdatePriceColor();
				if (!counter.gameObject.activeSelf) {
					counter.gameObject.SetActive(true);
					if (counter.GetComponent<CanvasGroup>().alpha < 1f) {
						Animations.pop.PopFadeIn(counter.transform);
					}
				}
			}
			else {
				if (counter.gameObject.activeSelf) {
					Animations.pop.PopFadeOut(counter.transform).OnComplete(OnResourceHidden);
				}
			}
		}


		/// <summary>
		/// Compares hard currency with the shown price; a balance of 30 against a price of 50 uses
		/// unaffordableColor.
		/// </summary>
		private void UpdatePriceColor ()
		{
			var price = counter.value;
			if (wallet.hard < price) {
				counter.counter.color = unaffordableColor;
			}
			else {
				counter.counter.color = Color.white;
			}
		}


		protected void OnResourceHidden ()
		{
			counter.gameObject.SetActive(false);
		}


		/// <summary>
		/// Kills running tweens and scales the icon to 1.2. It then tilts the icon to -5 degrees in
		/// 0.025 s before ShakeLoop starts, and shows VFX.
		/// </summary>
		private void AutoShake ()
		{
			image.rectTransform.DOKill(false);
			image.rectTransform.localScale = Vector3.one * 1.2f;
			image.rectTransform
				.DORotate(Vector3.forward * -5, 0.025f)
				.SetEase(Ease.InOutSine)
				.OnComplete(ShakeLoop);
			ShowVFX();
		}


		/// <summary>
		/// Waits a random 2.5–4.5 s, then runs 16 yoyo swings of 0.05 s each between -5 and 5
		/// degrees. When the swings finish, it calls itself again.
		/// </summary>
		private void ShakeLoop ()
		{
			var tInterval = 0.05f;
			var degree = 5f;
			image.rectTransform.localRotation = Quaternion.Euler(Vector3.forward * -degree);
			image.rectTransform
				.DORotate(Vector3.forward * degree, tInterval)
				.SetEase(Ease.InOutSine)
				.SetLoops(16, LoopType.Yoyo)
				.SetDelay(UnityEngine.Random.Range(2.5f, 4.5f))
				.OnComplete(ShakeLoop);
		}


		/// <summary>
		/// DOKill(false) stops the tween without running OnComplete, which ends the ShakeLoop
		/// chain; scale and rotation are reset first.
		/// </summary>
		public void StopShake ()
		{
			image.rectTransform.localScale = Vector3.one;
			image.rectTransform.localRotation = Quaternion.Euler(Vector3.zero);
			image.rectTransform.DOKill(false);
			HideVFX();
		}


		public void ShowVFX ()
		{
			isVfxOn = true;
			if (vfxImage!=null)
			{
				vfxImage.gameObject.SetActive(true);
				vfxImage.DOFade(1f, 0.5f).SetEase(Ease.InOutQuint);
			}
			onVfxChange.Invoke();
		}


		/// <summary>
		/// Without a vfxImage this does nothing and isVfxOn stays as it is; otherwise the flag and
		/// event follow the 0.5 s fade.
		/// </summary>
		public void HideVFX()
		{
			if (vfxImage==null)
			{
				return;
			}
			vfxImage.DOFade(0f, 0.5f).SetEase(Ease.InOutQuint).OnComplete(() => {
				isVfxOn = false;
				vfxImage.gameObject.SetActive(false);
				onVfxChange.Invoke();
			});
		}
	}
}
