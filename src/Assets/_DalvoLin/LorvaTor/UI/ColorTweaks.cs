/*
 * Recolours the Graphic on this object starting from the color it had when enabled: the color is
 * blended toward gray by saturation, addColor scaled by add is added, and the result is multiplied
 * by brightness and clamped. Disabling restores the base RGB and keeps the current alpha. The
 * setters update at once; direct field changes need a call to UpdateMaterial.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorvaTor.UI
{
    [RequireComponent(typeof(Graphic))]
    public class ColorTweaks : MonoBehaviour
    {
        [Range(0, 1)]
        public float saturation = 1;
        public float add;
        public Color addColor = Color.white;
        public float brightness = 1;

        [HideInInspector]
        public Graphic material;

        Color baseColor;

        /// <summary>
        /// Returns the existing component or adds one, so a target never gets two.
        /// </summary>
        public static ColorTweaks CheckIn(Image target)
        {
            var tweaks = target.GetComponent<ColorTweaks>();
            if (tweaks == null)
                tweaks = target.gameObject.AddComponent<ColorTweaks>();
            return tweaks;
        }

        private void OnEnable()
        {
            material = GetComponent<Graphic>();
            if (material == null)
                return;
            // Taken on each enable, so a color set elsewhere while disabled becomes the new base.
            baseColor = material.color;
            UpdateMaterial();
        }

        private void OnDisable()
        {
            if (material != null)
                material.color = new Color(baseColor.r, baseColor.g, baseColor.b, material.color.a);
        }

        public void SetSaturation(float value)
        {
            saturation = value;
            UpdateMaterial();
        }

        public void SetAdd(float value)
        {
            add = value;
            UpdateMaterial();
        }

        public void UpdateMaterial()
        {
            if (material == null || !enabled)
                return;
            // Weighted gray: base (1,0,0) gives 0.3; with saturation 0.5, add 0 and brightness 1,
            // red becomes Lerp(0.3,1,0.5)=0.65 and green and blue 0.15.
            var gray = baseColor.r * 0.3f + baseColor.g * 0.59f + baseColor.b * 0.11f;
            material.color = new Color(Tweak(gray, baseColor.r, addColor.r), Tweak(gray, baseColor.g, addColor.g), Tweak(gray, baseColor.b, addColor.b), material.color.a);
        }

        float Tweak(float gray, float value, float added)
        {
            return Mathf.Clamp((Mathf.Lerp(gray, value, saturation) + added * add) * brightness, 0, 1);
        }
    }
}
