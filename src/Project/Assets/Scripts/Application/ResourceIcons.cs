/*
 * Asset that maps the soft and hard store resources to their sprites; GetIcon returns null for any
 * other resource value.
 */
using UnityEngine;

namespace App
{
    public class ResourceIcons : ScriptableObject
    {
        public Sprite soft;
        public Sprite hard;

        public Sprite GetIcon(Store.Resource resource)
        {
            switch (resource)
            {
                case Store.Resource.soft:
                    return soft;
                case Store.Resource.hard:
                    return hard;
                default:
                    return null;
            }
        }
    }
}
