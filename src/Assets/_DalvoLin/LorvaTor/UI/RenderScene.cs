/*
 * Holds the texture CameraLayer shows; CameraRenderer switches this object on and off.
 */
using UnityEngine;

namespace LorvaTor.UI
{
    public class RenderScene : MonoBehaviour
    {
        public Texture texture;
    }
}
