/*
 * Fades a set of materials by driving their _Color alpha from a Tween. The tween advances each
 * frame on unscaled time, so it keeps running when the time scale is zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor {
    /// <summary>
    /// Animate a material's alpha using affiliated Tween.
    /// </summary>
    public class MaterialAlpha : MonoBehaviour {

        public List<Material> materials;

        public Tween tween;

        public void SetAlpha(float alpha) {
            if(materials == null) {
                return;
            }
            foreach(var material in materials) {
                SetAlpha(material, alpha);
            }
        }

        public Tween Yoyo(float start, float end, float duration, Easing.Ease ease = Easing.Ease.SineInOut) {
            tween = new Tween(start, end, duration).SetEase(ease).SetYoyo(true);
            return tween;
        }

        private void SetAlpha(Material material, float alpha) {
            // Red, green and blue are forced to white, replacing any tint the material had.
            material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
        }

        private void Update() {
            if(tween != null) {
                // Setting tween to null stops the animation and leaves the last alpha in place.
                var value = tween.Update(Time.unscaledDeltaTime);
                SetAlpha(value);
            }
        }
    }
}
