/*
 * Shows a RenderScene's texture in this object's RawImage; image defaults to that RawImage in
 * Awake, and Start copies source.texture only once, so later texture changes are not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorvaTor.UI
{
    [RequireComponent(typeof(RawImage))]
    public class CameraLayer : MonoBehaviour
    {
        public RenderScene source;
        public RawImage image;

        protected virtual void Awake()
        {
            if (image == null)
                image = GetComponent<RawImage>();
        }

        protected virtual void Start()
        {
            if (source != null)
                image.texture = source.texture;
        }
    }
}
