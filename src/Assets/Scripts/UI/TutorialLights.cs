/*
 * Dims the level's sun light and fades in one spotlight at a time to pick out a tutorial target,
 * then reverses both. Start caches the object named "SunLight" and its starting intensity. Show
 * either uses a given scene light or moves the shared object-light container onto the target. Hide
 * fades the current spotlight out and brings the sun back. Both go through SceneSpotlight, which
 * fades out any earlier spotlight, kills the running sun tween and tweens the sun down to the
 * minimum or back up to its cached value.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using App;

namespace UI{
	public class TutorialLights : MonoBehaviour {

		public Light objectLight;
		public Transform objectLightContainer;
		/// <summary>
		/// Read once in Start; SceneSpotlight(null) tweens the sun back to this value.
		/// </summary>
		private float sunlightIntensity;

		/// <summary>
		/// First intensity seen for each spotlight. ShowSpotlight zeroes the intensity and
		/// HideSpotlight tweens it to 0, so reading light.intensity later would give 0 or a
		/// mid-fade value instead of the real target.
		/// </summary>
		private Dictionary<Light, float> lightIntensities = new Dictionary<Light, float>();
		private Light sunlight;
		private Light currentSpotlight;

		private float minSunlightIntensity = 0.57f;
		private Ease ease = Ease.InOutQuad;
		private float spotEaseTime = 0.8f;
		private float sunlightEaseTime = 1.0f;

		[Header("Level 1 tutorial")]
		public Light waveLight;
		public Light towerLight;

		void Start () {
			GameObject g = GameObject.Find("SunLight");
			if( g != null ){
				this.sunlight = g.GetComponent<Light>();
				this.sunlightIntensity = this.sunlight.intensity;
			} else {
				Debug.LogError("No 'SunLight' object found in current level");
			}
		}

		/// <summary>
		/// With no sceneLight, the shared objectLight is used and its container is activated at the
		/// target's position. A passed light stays where it is, and the target is ignored. Returns
		/// null when no sun was found.
		/// </summary>
		public Tweener Show(Transform target, Light sceneLight = null){
			if(sceneLight == null){
				sceneLight = this.objectLight;
				this.objectLightContainer.gameObject.SetActive(true);
				this.objectLightContainer.position = target.position;
			}
			return this.SceneSpotlight(sceneLight);
		}

		public Tweener Hide(){
			if(this.currentSpotlight == null) return null;

			// currentSpotlight is cleared before SceneSpotlight(null) so that call does not fade
			// the same light a second time. The returned tween is the spotlight's own fade-out.
			Light currentLight = this.currentSpotlight;
			this.currentSpotlight = null;
			this.SceneSpotlight(null);
			return this.HideSpotlight(currentLight);
		}

		private Tweener SceneSpotlight(Light light){

			// Abort if no main light was found
			if(this.sunlight == null) return null;

			if(this.currentSpotlight){
				this.HideSpotlight(this.currentSpotlight);
			}

			this.currentSpotlight = light;

			// The sun tween is killed without completing, so the next tween starts from the
			// current mid-fade intensity instead of jumping.
			this.sunlight.DOKill(false);
			
			// Restore the sunlight and hide the container
			if(light == null){
				return this.sunlight.DOIntensity( this.sunlightIntensity, this.sunlightEaseTime ).SetEase( this.ease ).OnComplete(()=>{
					this.objectLightContainer.gameObject.SetActive(false);
				});
			}

			this.sunlight.DOIntensity( this.minSunlightIntensity, this.sunlightEaseTime ).SetEase(ease);
			return this.ShowSpotlight(light);
		}

		private Tweener ShowSpotlight(Light light){
			light.gameObject.SetActive(true);
			// Completing a running tween first fires a pending HideSpotlight OnComplete, which
			// deactivates the light. That is why the light is activated again just before the
			// fade-in.
			light.DOKill(true);

			float intensity = light.intensity;
			// Remember the original intensity of the light
			if( this.lightIntensities.ContainsKey(light) ){
				intensity = this.lightIntensities[light];
			} else {
				this.lightIntensities[light] = intensity;
			}

			light.intensity = 0;
			light.gameObject.SetActive(true);
			return light.DOIntensity( intensity, this.spotEaseTime ).SetEase( this.ease );
		}

		private Tweener HideSpotlight(Light light){
			return light.DOIntensity( 0, spotEaseTime ).SetEase( this.ease ).OnComplete(()=>{ 
				light.gameObject.SetActive(false);
			});
		}

	}
}
