/*
 * Holds a serialized list of shaders assigned in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorvaTor {
    public class ShaderList : MonoBehaviour {
        public List<Shader> shaders = new List<Shader>();
    }
}
