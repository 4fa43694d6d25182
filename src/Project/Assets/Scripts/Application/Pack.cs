using UnityEngine;

namespace App
{
    public class Pack : ScriptableObject
    {
        public string id;
        public Sprite icon;
    }
}
