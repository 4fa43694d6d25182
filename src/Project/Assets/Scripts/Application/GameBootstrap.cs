/*
 * Before the first scene loads, if the active scene's path contains AppInfo.FOLDER but not Libs,
 * and the scene is not Main.SCENE, Main.SCENE is loaded additively beside it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App
{

    public class Bootstrap
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void OnRuntimeInitializedBeforeSceneLoad()
        {
            var scene = SceneManager.GetActiveScene();
            if (scene.path.Contains(AppInfo.FOLDER) && !scene.path.Contains("Libs"))
            {
                if (scene.name != Main.SCENE)
                {
                    SceneManager.LoadScene(Main.SCENE, LoadSceneMode.Additive);
                }
            }
        }
    }
}
