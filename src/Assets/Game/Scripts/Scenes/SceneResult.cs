/*
 * Describes a finished scene load: its name, the Scene, and the first root SceneController, if
 * any, whose sceneName is set here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorvaTor {
    public class SceneResult {
        public string sceneName;

        public Scene scene;

        public SceneController controller;

        public ScenePromise promise;

        /// <summary>
        /// Scenes.Push also builds this for a scene that is already open, which resets that
        /// controller's name in the same way.
        /// </summary>
        public SceneResult(string sceneName, Scene scene) {
            this.sceneName = sceneName;
            this.scene = scene;
            if(scene.IsValid()) {
                SceneController controller = null;
                // Only root objects are checked, and the search stops at the first
                // SceneController. If none exists, controller stays null.
                foreach(var root in scene.GetRootGameObjects()) {
                    controller = root.GetComponent<SceneController>();
                    if(controller != null) {
                        this.controller = controller;
                        // Setting authoritative source for SceneController's sceneName.
                        controller.sceneName = sceneName;
                        break;
                    }
                }
            } else {
                // This only happens when TimeScale is zero, events and state machines does not process.
                Debug.LogWarning("Scene was removed when loaded: '" + sceneName + "'. Was Time scale zero?");
            }
        }
    }
}
