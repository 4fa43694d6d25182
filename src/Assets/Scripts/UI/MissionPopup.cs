/*
 * Shows a mission's title, description, icon and reward, and can let the player start the mission.
 * Awake turns off showing on start, so the popup appears only when SetMission fills it and calls
 * Show. StartMission marks the click and closes the popup; OnHideComplete then passes the stored
 * mission to the accept callback.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using App;
using LorvaTor;

namespace UI {

	public class MissionPopup : BasePopupScene {

		public const string SCENE = "MissionPopup";
		[Header("General Layout")]
		public Button button;
		[Header("Mission Layout")]
		public Localize missionTitle;
		public Localize missionDescription;
		public Image missionIcon;
		[Header("Reward Layout")]
		public WinMissionReward missionReward;

		private UnityEngine.Events.UnityAction<MissionAsset> acceptCallback;
		private bool startButtonClicked;

		private MissionAsset mission;



		protected override void Awake () {
			base.Awake();
			this.visibility.showOnStart = false;
		}

		public void SetMission (MissionAsset mission, UnityEngine.Events.UnityAction<MissionAsset> acceptCallback = null) {
			this.background.SetColor(PopupBackground.BGColor.blue);
			this.acceptCallback = acceptCallback;
			this.mission = mission;

			if (this.missionTitle != null) {
				this.missionTitle.SetTerm(mission.Properties.MissionTitle);
			}
			if (this.missionDescription != null) {
				// The description term is the title term with "_desc" appended; for example, a
				// title term "m1" gives "m1_desc".
				this.missionDescription.SetTerm(mission.Properties.MissionTitle + "_desc");
			}
			if (this.missionIcon != null && mission.Properties.MissionIcon != null) {
				this.missionIcon.sprite = mission.Properties.MissionIcon;
			}
			if (this.missionReward != null && mission.Properties.Reward != null) {
				this.missionReward.SetReward(mission.Properties.Reward);
			}
			// With no callback there is nothing to start, so the button is hidden. Nothing here
			// turns it back on if a later call passes a callback.
			if (acceptCallback == null) {
				this.button.gameObject.SetActive(false);
			}
			this.visibility.Show();
		}

		public void StartMission () {
			this.startButtonClicked = true;
			this.Close();
		}

		protected override void OnHideComplete () {
			// The callback runs before the base handling, and only when the start button was used
			// and both the callback and the mission are set.
			if (this.startButtonClicked && this.acceptCallback != null && this.mission != null) {
				this.acceptCallback(this.mission);
			}
			base.OnHideComplete();
		}

	}

}
