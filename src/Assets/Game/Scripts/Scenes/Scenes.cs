/*
 * Coordinates scene loading. Change and Push create a ScenePromise through Load, optionally
 * showing a preloader scene first. When a promise completes, OnPromiseComplete clears the loading
 * bookkeeping, records persistent results in loadedScenes and raises onSceneLoaded, and Remove
 * unloads a scene and drops its record. Load subscribes OnPromiseComplete before Change or Push
 * add the caller's callback, so the bookkeeping is already up to date when that callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor.Injection;
using UnityEngine.SceneManagement;

namespace LorvaTor {
    public class Scenes : MonoBehaviour {
        [Header("Events")]
        public ScenePromiseEvent onSceneLoading = new ScenePromiseEvent();
        public SceneResultEvent onSceneLoaded = new SceneResultEvent();
        public SceneEvent onScenePush = new SceneEvent();
        public SceneEvent onSceneRemoved = new SceneEvent();

        public class ScenePromiseEvent : UnityEvent<ScenePromise> {}

        public class SceneResultEvent : UnityEvent<SceneResult> {}

        public class SceneEvent : UnityEvent<string> {}

        /// <summary>
        /// In-flight promises keyed by target scene name; a new load of the same name replaces the
        /// older entry.
        /// </summary>
        protected Dictionary<string, ScenePromise> loadingScenes = new Dictionary<string, ScenePromise>();

        /// <summary>
        /// Maps a preloader scene name to the scene it is loading for, with one entry per preloader
        /// scene at a time.
        /// </summary>
        protected Dictionary<string, string> preloaders = new Dictionary<string, string>();

        /// <summary>
        /// Results of completed persistent loads, in completion order; every non-additive load
        /// clears it.
        /// </summary>
        public List<SceneResult> loadedScenes = new List<SceneResult>();

        /// <summary>
        /// A single-mode load: Unity unloads the other scenes and loadedScenes is emptied. first
        /// names an optional preloader scene.
        /// </summary>
        public ScenePromise Change(string sceneName, Action<SceneResult> OnComplete = null, string first = null, object data = null) {
            var promise = Load(sceneName, data, false, first);
            if(OnComplete != null) {
                promise.onComplete += OnComplete;
            }
            return promise;
        }

        public ScenePromise Push(string sceneName, Action<SceneResult> OnComplete = null, string preloaderScene = null, object data = null, bool modal = false, bool persistence = true) {
            // An open scene is not loaded again unless modal is set. Instead, the callback runs at
            // once with a result for the existing scene and the method returns null, so callers
            // must check the return value.
            if(HasInstance(sceneName) && !modal) {
                if(OnComplete != null) {
                    OnComplete(new SceneResult(sceneName, GetByName(sceneName)));
                }
                return null;
            }
            var promise = Load(sceneName, data, true, preloaderScene);
            promise.persistence = persistence;
            if(OnComplete != null) {
                promise.onComplete += OnComplete;
            }
            // onScenePush fires as soon as loading is requested, before the scene has loaded.
            onScenePush.Invoke(sceneName);
            return promise;
        }

        public void Remove(string sceneName) {
            // Find loaded scene result.
            var result = GetLoadedSceneByName(sceneName);
            // A scene missing from loadedScenes is still unloaded if it is open, for example one
            // pushed with persistence off.
            if(result != null) {
                loadedScenes.Remove(result);
            }else if(!HasInstance(sceneName)){
                return;
            }
            // Couldn't load scene? What to do?
            if(result != null && result.scene.isLoaded == false) {
                return;
            }
            // Unload scene.
            SceneManager.UnloadSceneAsync(sceneName);
            // Event.
            onSceneRemoved.Invoke(sceneName);
        }

        public bool HasInstance(string sceneName) {
            for(int i = 0; i < SceneManager.sceneCount; i++) {
                if(SceneManager.GetSceneAt(i).name == sceneName) {
                    return true;
                }
            }
            return false;
        }

        public Scene GetByName(string sceneName){
            return SceneManager.GetSceneByName (sceneName);
        }

        public SceneResult GetLoadedSceneByName(string sceneName) {
            foreach(var scene in loadedScenes) {
                if(scene.sceneName == sceneName) {
                    return scene;
                }
            }
            return null;
        }

        public SceneResult GetLastLoaded() {
            if(loadedScenes.Count == 0) {
                return null;
            }
            return loadedScenes[loadedScenes.Count - 1];
        }

        // LOADING CHAOS

        private ScenePromise Load(string sceneName, object data, bool additive, string loadingScene) {
            if(!additive) {
                loadedScenes.Clear();
            }

            var promise = new GameObject(sceneName).AddComponent<ScenePromise>();
            promise.sceneName = sceneName;
            promise.additive = additive;
            promise.data = data;
            promise.transform.SetParent(transform);
            if(loadingScenes.ContainsKey(sceneName)) {
                loadingScenes.Remove(sceneName);
            }
            loadingScenes.Add(sceneName, promise);
            // Subscribing here, before any caller callback, means the multicast delegate runs
            // OnPromiseComplete first.
            promise.onComplete += OnPromiseComplete;
            promise.onStart += OnPromiseStarted;
            if(loadingScene == null) {
                promise.Load();
            } else {
                // With a preloader, the target load waits: the preloader scene is pushed
                // additively, and OnLoaderReady starts the target. Dictionary.Add throws if this
                // preloader scene is already serving another load.
                preloaders.Add(loadingScene, sceneName);
                Push(loadingScene, OnLoaderReady);
            }
            return promise;
        }

        protected void OnLoaderReady(SceneResult result) {
            // result belongs to the preloader scene. If that scene was already open, Push called
            // this method immediately.
            var originatingScene = preloaders[result.sceneName];
            var originatingPromise = loadingScenes[originatingScene];
            // Locate IPreloader on result.scene.
            IPreloader preloader = null;
            // Root objects are marked DontDestroyOnLoad up to and including the one with an
            // IPreloader, so a single-mode target load does not destroy them. Roots after that one
            // are left unmarked.
            foreach(var rootObj in result.scene.GetRootGameObjects()) {
                // Preloader properties must be kept.
                DontDestroyOnLoad(rootObj);
                // locate Loader interface.
                preloader = rootObj.GetComponent<IPreloader>();
                if(preloader != null) {
                    preloader.Init(originatingPromise);
                    break;
                }
            }
            if(preloader == null) {
                Debug.LogError("No 'Scenes.IPreloader' found on preloader scene '" + result.sceneName + "' root objects!");
            }
            // Start loading on the originating promise.
            originatingPromise.Load();
        }

        protected void OnPromiseStarted(ScenePromise promise) {
            onSceneLoading.Invoke(promise);
        }

        protected void OnPromiseComplete(SceneResult result) {
            if(loadingScenes.ContainsKey(result.sceneName)) {
                loadingScenes.Remove(result.sceneName);
            }
            // Breaking right after Remove stops enumeration of a dictionary that was just
            // modified. The preloader's own completion never matches here, so its entry lasts
            // until the target scene completes.
            foreach(var preloader in preloaders.Keys) {
                if(preloaders[preloader] == result.sceneName) {
                    preloaders.Remove(preloader);
                    break;
                }
            }
            // Non-persistent loads are reported through onSceneLoaded but not recorded, so
            // GetLoadedSceneByName and GetLastLoaded never return them.
            if(result.promise.persistence) {
                loadedScenes.Add(result);
            }
            onSceneLoaded.Invoke(result);
        }

        public interface IPreloader {
            void Init(ScenePromise promise);
        }

        // AUXILIARY

        public void SetActive(string sceneName, bool active, bool required = true) {
            // With required false a missing scene is ignored silently; otherwise an error is
            // logged. Only root objects are toggled, which switches their whole hierarchies.
            var scene = GetByName(sceneName);
            if(scene.IsValid() == false) {
                if(required == false) {
                    return;
                }
                Debug.LogError("Scene '" + sceneName + "' is not loaded!");
                return;
            }
            foreach(var rootGameObject in scene.GetRootGameObjects()) {
                rootGameObject.SetActive(active);
            }
        }
    }
}
