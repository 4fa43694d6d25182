/*
 * Ties a RenderScene's active state to this component's: enabling activates its GameObject,
 * disabling deactivates it, and a null scene does nothing.
 */
using UnityEngine;

namespace LorvaTor.UI
{
    // Renders its RenderScene while enabled
    public class CameraRenderer : MonoBehaviour
    {
        public RenderScene scene;

        protected virtual void OnEnable()
        {
            if (scene != null)
                scene.gameObject.SetActive(true);
        }

        protected virtual void OnDisable()
        {
            if (scene != null)
                scene.gameObject.SetActive(false);
        }
    }
}
