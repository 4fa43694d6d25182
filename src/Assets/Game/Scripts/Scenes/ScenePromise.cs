/*
 * Tracks one asynchronous scene load on its own GameObject. Load starts LoadSceneAsync and fires
 * onStart, and Update reports progress each frame until the operation is done. Complete then
 * builds a SceneResult, fires onComplete and destroys the promise object, and OnDestroy clears the
 * callbacks and the result's back-reference.
 */
using System;
using UnityEngine;

namespace LorvaTor {
    public class ScenePromise : MonoBehaviour {
        public Action<ScenePromise> onStart;
        public Action<SceneResult> onComplete;
        public Action<float> onProgress;

        public string sceneName;
        public bool additive = true;
        public bool persistence = true;
        public object data;

        public AsyncOperation loading;
        public SceneResult result;

        public UnityEngine.SceneManagement.Scene scene;

        private bool isLoading;

        private void Start() {

        }

        private void OnDestroy() {
            onStart = null;
            onComplete = null;
            onProgress = null;
            if(result != null) {
                result.promise = null;
                result = null;
            }
        }

        public AsyncOperation Load() {
            loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
            if(loading == null) {
                Debug.LogError("The scene " + sceneName + " is not in the build settings.");
            }
            if(onStart != null) {
                onStart(this);
            }
            // onStart fires even when the scene is missing from the build. Update polls only when
            // an operation exists, so such a promise never completes.
            isLoading = loading != null;
            return loading;
        }

        private void Update() {
            if(isLoading == false) {
                return;
            }
            if(loading.isDone == false) {
                if(onProgress != null) {
                    onProgress(loading.progress);
                }
                return;
            }
            Complete();
        }

        private void Complete() {
            if(onProgress != null) {
                onProgress(1f);
            }
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
            // The loop walks the scenes from the highest index down and prefers a loaded scene
            // with this name over the result of GetSceneByName.
            var i = UnityEngine.SceneManagement.SceneManager.sceneCount;
            // Find loaded scene to build SceneResult.
            while(i-- > 0) {
                var sceneTemp = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
                if(sceneTemp.isLoaded && sceneTemp.name.Equals(sceneName)) {
                    scene = sceneTemp;
                    break;
                }
            }
            result = new SceneResult(sceneName, scene);
            result.promise = this;
            if(onComplete != null) {
                onComplete(result);
            }
            isLoading = false;
            // Destroy takes effect later in the frame, after which OnDestroy sets result.promise
            // to null. Code that keeps the SceneResult must not rely on promise after that.
            Destroy(gameObject);
        }
    }
}
