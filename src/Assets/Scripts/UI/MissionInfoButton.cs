/*
 * Opens MissionPopup for the MissionManager's current mission, and hides itself at Start if there
 * is no mission. Dependencies are injected in Start, so OnClick needs Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Injection;
using App;

namespace UI {
	public class MissionInfoButton : MonoBehaviour {
		
		public Button button;

		[Inject (false)] private MissionManager missionManager;
		[Inject (false)] private LorvaTor.Scenes scenes;



		private void Awake () {
			this.button.onClick.AddListener(this.OnClick);
		}

		private void Start () {
			Injector.Inject(this);
			if (this.missionManager.CurrentMission == null) {
				this.gameObject.SetActive(false);
			}
		}

		private void OnClick () {
			if (this.missionManager.CurrentMission == null) {
				return;
			}

			this.scenes.Push("MissionPopup", (result) => {
				MissionPopup controller = result.controller as MissionPopup;

				// The mission is checked again when the pushed scene reports back; if it has
				// become null, the popup is removed instead of filled.
				if (missionManager.CurrentMission == null) {
					this.scenes.Remove("MissionPopup");
					return;
				}

				controller.SetMission(this.missionManager.CurrentMission);
			});
		}

	}

}
