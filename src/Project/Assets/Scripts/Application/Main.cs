/*
 * Keeps this GameObject across scene loads and registers every other MonoBehaviour on it and its
 * children with the injector in Awake, so components that inject in Start can resolve them. Start
 * records any scene other than Main that is already open with the Scenes component. OnDestroy
 * unbinds the same components.
 */
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App
{
    public class Main : MonoBehaviour
    {
        public const string SCENE = "Main";

        MonoBehaviour[] managers;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);

            // GetComponentsInChildren includes this component too, which is why the loops below
            // skip it.
            managers = gameObject.GetComponentsInChildren<MonoBehaviour>();
            foreach (var manager in managers)
            {
                if (manager != this)
                    Injector.Bind(manager);
            }
        }

        void Start()
        {
            var scenes = GetComponent<Scenes>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                // Skips scenes that are already tracked, for example when play starts with a level
                // scene already loaded.
                if (scene.name != SCENE && scene.isLoaded && scenes.GetLoadedSceneByName(scene.name) == null)
                    scenes.loadedScenes.Add(new SceneResult(scene.name, scene));
            }
        }

        void OnDestroy()
        {
            foreach (var manager in managers)
            {
                if (manager != this)
                    Injector.Unbind(manager);
            }
        }
    }
}
