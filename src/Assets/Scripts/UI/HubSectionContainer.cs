/*
 * A placeholder child of the hub container that pushes a section's scene in Start. When the scene
 * loads, it takes the HubSection found there, reparents it under itself and reports it through
 * onSectionLoaded. It then deactivates the scene's controller and removes the scene.
 */
using System;
using UnityEngine;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;

namespace UI {
    public class HubSectionContainer : MonoBehaviour {
        [ReadOnly]
        public bool isLoading;

        [Tooltip("Name of the unity scene to load")]
        public string scene;

        [Tooltip("Id of the section")]
        public string id;

        [NonSerialized]
        public HubSection section;

        public Action<HubSectionContainer, HubSection> onSectionLoaded;

        [Inject(false)] Scenes scenes;

        void Start() {
            Injector.Inject(this);

            isLoading = true;
            scenes.Push(scene, OnSceneLoaded, persistence:false);
        }

        protected void OnSceneLoaded(SceneResult result) {
            isLoading = false;

            section = result.controller.GetComponentInChildren<HubSection>();
            if ( section == null ) Debug.LogError("HubSection not found on scene '"+result.sceneName+"'");

            // The sibling index matches the child position that HubLoader and GetSectionByIndex
            // use.
            section.index = transform.GetSiblingIndex();
            section.id = id;
            // The section is moved under this placeholder before the scene controller is
            // deactivated and removed, so it stays active in the hub.
            section.transform.SetParent(transform, false);
            section.DisplayNotifications();

            result.controller.gameObject.SetActive(false);

            if ( onSectionLoaded != null ) onSectionLoaded(this, section);
            // The callback is cleared after it fires, so listeners are called at most once.
            onSectionLoaded = null;

            scenes.Remove(result.sceneName);

        }
    }
}
