/*
 * Shows a popup with one of two configured messages, achievement or level select, and reports
 * which button the player chose once the popup has hidden. Awake hides the title, the description
 * and both messages' objects. Set stores the callbacks, and SetMessage then turns on the chosen
 * message's texts and objects. Positive and Negative record the choice before calling Close, and
 * OnHideComplete runs the matching callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using LorvaTor;

namespace UI {

	public class GoToPackPopup : BasePopupScene {

		public const string SCENE = "GoToPackPopup";
		[Header("Layout")]
		public Localize title;		
		public Localize description;
		[Header("Messages")]
		public Message achievement = new Message();
		public Message levelSelect = new Message();

		public UnityAction positiveCallback;
		public UnityAction negativeCallback;
		public UnityAction cancelCallback;

		/// <summary>
		/// Holds 1 for positive, -1 for negative, or 0 (the default) when neither button was used;
		/// OnHideComplete reads it to pick the callback.
		/// </summary>
		private int optionClicked;



		protected override void Awake () {
			base.Awake();
			this.DeactivateAllObjs();
		}

		public void Set (Message message, UnityAction onPositive = null, UnityAction onNegative = null, UnityAction onCancel = null) {
			this.positiveCallback = onPositive;
			this.negativeCallback = onNegative;
			this.cancelCallback = onCancel;
			this.SetMessage(message);
		}

		/// <summary>
		/// This method only activates objects, so objects from a previously set message stay
		/// visible; DeactivateAllObjs runs only from Awake.
		/// </summary>
		public void SetMessage (Message message) {
			this.title.SetTerm(message.titleTerm);
			this.description.SetTerm(message.descriptionTerm);
			this.title.gameObject.SetActive(true);
			this.description.gameObject.SetActive(true);
			foreach (var obj in message.objList) {
				obj.SetActive(true);
			}
		}

		public void Positive () {
			this.optionClicked = 1;
			this.Close();
		}

		public void Negative () {
			this.optionClicked = -1;
			this.Close();
		}

		protected void DeactivateAllObjs () {
			this.DeactivateObjs(this.achievement);
			this.DeactivateObjs(this.levelSelect);
			this.title.gameObject.SetActive(false);
			this.description.gameObject.SetActive(false);
		}

		protected void DeactivateObjs (Message message) {
			foreach (var obj in message.objList) {
				obj.SetActive(false);
			}
		}

		protected override void OnHideComplete () {
			// The base handling runs before the choice is dispatched; if neither button recorded a
			// choice, the cancel callback runs, and callbacks that are null are skipped.
			base.OnHideComplete();
			if (this.optionClicked > 0) {
				if (this.positiveCallback != null) {
					this.positiveCallback();
				}
			} else if (this.optionClicked < 0) {
				if (this.negativeCallback != null) {
					this.negativeCallback();
				}
			} else {
				if (this.cancelCallback != null) {
					this.cancelCallback();
				}
			}
		}

		[System.Serializable]
		public class Message {
			public string titleTerm;
			public string descriptionTerm;
			public GameObject[] objList;
		}

	}

}
