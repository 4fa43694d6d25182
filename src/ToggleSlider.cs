using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Sound;

/// <summary>
/// Pairs a slider with an on/off button. The slider at minValue means off, and any higher value
/// means on.
/// </summary>
public class ToggleSlider : MonoBehaviour {

	// Main variables
	public Button button;
	public Slider slider;
	public ColorTransition colorTransition;
	public float snap = 0.04f;
	[Tooltip("IMPORTANT In Editor: Make sure to choose a method in the 'Dynamic float' on top of the list (not static ones)")]
	public Slider.SliderEvent onValueChanged;
	
	// Hidden variables
	[HideInInspector] public bool isActive = true;
	[HideInInspector] public float returnValue = -1;	// By default, will return the max value on toggle
	

	void Start () {
		slider.onValueChanged.AddListener(OnSliderChanged);
		button.onClick.AddListener(Toggle);
		
		// Update default return value?
		if (returnValue == -1) {
			// Defaults to the current value if it is above the minimum, otherwise to the maximum,
			// so the first switch-on never restores the minimum.
			returnValue = slider.value > slider.minValue ? slider.value : slider.maxValue;
		}
		
		// Update active state
		SetActive(slider.value > slider.minValue);
	}
	
	protected virtual void OnSliderChanged (float value) {

		// Make sure to update the active state
		// Check for snap and setup state based value
		if (value <= slider.minValue + snap) {
			// Values within snap of either end jump to that end. For a 0..1 slider with snap 0.04,
			// 0.03 becomes 0 and 0.97 becomes 1.
			slider.value = value = slider.minValue;
		} else if (value >= slider.maxValue - snap) {
			slider.value = value = slider.maxValue;
		}
		SetActive(slider.value > slider.minValue);
		
		// Force additional code through extra event
		if (onValueChanged != null) {
			onValueChanged.Invoke(slider.value);
		}
	}
	
	public void SetActive (bool active) {
		// Do nothing if no change
		if (active == isActive) {
			// Writing slider.value below re-enters OnSliderChanged and calls this again. isActive
			// is already updated by then, so that call returns here.
			return;
		}
		isActive = active;
		
		// Update slider value accordingly
		if (active == true && slider.value == slider.minValue) {
			// If it was turned off
			slider.value = (returnValue > slider.minValue) ? returnValue : slider.maxValue;
		} else if (active == false && slider.value > slider.minValue) {
			//If it was turned on
			returnValue = slider.value;
			// Keeps the value from before switching off, so Toggle can restore it.
			slider.value = slider.minValue;
		}
		
		// Color transition
		if (colorTransition != null && colorTransition.targets != null) {
			Color color = active ? colorTransition.normal : colorTransition.disabled;
			foreach (Image image in colorTransition.targets) {
				image.DOColor(color, 0.3f).SetEase(Ease.OutQuint).SetUpdate(true);
			}
		}
	}
	
	public bool IsActive () {
		return isActive;
	}
	
	public void Toggle () {
		SetActive(!isActive);
	}






	[System.Serializable]
	public class ColorTransition {
		public Color normal = new Color(1, 1, 1, 1);
		public Color disabled = new Color(1, 1, 1, 0.5f);
		public System.Collections.Generic.List<Image> targets;
	}
}
