/*
 * Holds a blur size for an object that must also carry a RawImage.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(RawImage))]
    public class TextureBlurEffect : MonoBehaviour
    {
        public float blurSize;
    }

}
