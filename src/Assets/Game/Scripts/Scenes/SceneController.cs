/*
 * Base behaviour for a scene's root controller. Awake defaults the scene name and hooks the
 * Visibility component, and Start receives the Scenes service through Injector. When Visibility
 * reports that hiding is complete, the controller asks Scenes to unload its scene by sceneName.
 */
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LorvaTor {
    public class SceneController : MonoBehaviour {
        [Header("Scene Controller")]
        [Tooltip("Flag that this scene must perform operations before hiding preloader. To hide preloader call CompleteOperations()")]
        public bool hasOperations;

        /// <summary>
        /// This field is required: Injector logs an error if Scenes was not bound before Start.
        /// </summary>
        [Inject(false)]
        [HideInInspector]
        public Scenes scenes;

        [HideInInspector]
        public Scene scene;
        [HideInInspector]
        public string sceneName;

        [HideInInspector]
        public Visibility visibility;

        [Tooltip("Scene will unload itself when OnHideComplete() is called")]
        public bool unloadWhenHidden = true;

        [HideInInspector]
        public UnityEvent onOperationsComplete = new UnityEvent();

        protected virtual void Awake() {
            // This is only a fallback; SceneResult overwrites sceneName with the loaded scene's
            // name once loading completes.
            if(string.IsNullOrEmpty(sceneName)) {
                sceneName = name;
            }
            if(visibility == null) {
                visibility = gameObject.AddComponent<Visibility>();
            }
            visibility.onHideComplete += OnHideComplete;
        }

        protected virtual void Start() {
            Injector.Inject(this);
        }

        protected virtual void OnHideComplete() {
            // Remove receives sceneName, so that name must match the loaded scene. With
            // unloadWhenHidden off, the scene stays loaded after hiding.
            if(unloadWhenHidden) {
                if(string.IsNullOrEmpty(sceneName)) {
                    Debug.LogError("Scene name is empty for " + gameObject.name);
                    return;
                }
                scenes.Remove(sceneName);
            }
        }

        protected virtual void OnDestroy() {
            scenes = null;
        }

        public void CompleteOperations() {
            hasOperations = false;
            onOperationsComplete.Invoke();
        }

        public virtual void Escape() {}
    }
}
