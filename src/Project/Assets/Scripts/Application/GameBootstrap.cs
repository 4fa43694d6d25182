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
            if (scene.path.Contains("FullSourJacket") && !scene.path.Contains("Libs"))
            {
                if (scene.name != "Main")
                {
                    SceneManager.LoadScene("Main", LoadSceneMode.Additive);
                }
            }
        }
    }
}
