/*
 * Indexes the HubMenuButton children of its container by position and tracks the active one. Each
 * selection is forwarded through onButtonSelected, which the Hub listens to in order to change
 * section. Clicks arrive through each button's onSelect, and the Hub's Select(int) takes the same
 * path.
 */
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;

namespace UI {

public class HubMenu : MonoBehaviour {
    public Hub hub;
	public Transform container;
	public VfxRenderer selectVfx;

    [ReadOnly]
	public HubMenuButton currentButton;

	[Header("Events")]
	public HubMenuButton.SelectEvent onButtonSelected = new HubMenuButton.SelectEvent();

	void Awake() {
		HubMenuButton button;

		int childs = container.childCount;
		for(int i = 0; i < childs; i++) {
			button = container.GetChild(i).GetComponent<HubMenuButton>();
			if ( button != null ) {
				// The index counts non-button children too, so it is a raw sibling position.
				button.index = i;
				button.onSelect.AddListener(OnButtonClick);
			}
		}
	}

	void OnButtonClick(HubMenuButton button) {
		Select(button);
	}

    public void SetNotification(int sectionIndex, int count) {
        HubMenuButton button = GetByIndex(sectionIndex);
        if ( button != null ) button.SetNotification(count);
    }

	public void Select(int index) {
		HubMenuButton button = GetByIndex(index);
		Select(button);
    }

    public void Select(HubMenuButton button) {
        if ( button == null ) return;

        // Re-selecting the active button fires the event again without animating; HubSection
        // relies on this repeat to detect a double tap.
        if ( currentButton == button ) {
            onButtonSelected.Invoke(button);
            return;
        }

        if ( currentButton != null ) currentButton.Deactivate();

        currentButton = button;

        if ( selectVfx != null ) {
            // The effect takes the button's x and y, with z flattened to 0.
            selectVfx.ShowAt(new Vector3(currentButton.transform.position.x, currentButton.transform.position.y, 0));
        }

        currentButton.Activate();

        onButtonSelected.Invoke(button);
	}

	public HubMenuButton GetByIndex(int index) {
		// GetChild fails for an out-of-range index, and the result is null when the child has no
		// HubMenuButton.
		Transform child = container.GetChild(index);
		HubMenuButton menuButton = child.GetComponent<HubMenuButton>();
		return menuButton;
	}

	/// <summary>
	/// Returns -1 when the transform is not a direct child of the container.
	/// </summary>
	public int getChildIndex(Transform child) {
		int childs = container.childCount;
		for ( int i = 0; i < childs; i++ ) {
			if ( container.GetChild(i) == child ) return i;
		}

		return -1;
	}
}}
