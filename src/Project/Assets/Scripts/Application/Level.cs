using UnityEngine;

namespace App
{
    public class Level : ScriptableObject
    {
        public enum Difficulty
        {
            easy,
            normal,
            hard
        }
    }
}
