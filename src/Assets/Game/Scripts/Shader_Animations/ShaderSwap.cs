using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor {
    /// <summary>
    /// Swap all skinned mesh renderer materials' shader on the game object
    /// and its child objects with given shader.
    /// The original shaders can be restored by disable or calling Reset().
    /// </summary>
    public class ShaderSwap : MonoBehaviour {
        public Shader shader;

        [ReadOnly]
        public List<Material> materials;

        private Dictionary<SkinnedMeshRenderer, Shader> shaderMap;

        /// <summary>
        /// Set runs twice on first enable. The second run only reassigns the shader because
        /// shaderMap already exists.
        /// </summary>
        private void Start() {
            OnEnable();
        }

        private void OnEnable() {
            if(shader != null) {
                Set(shader);
            }
        }

        private void OnDisable() {
            Reset();
        }

        /// <summary>
        /// Original shaders are captured only on the first Set after a Reset, so later Sets still
        /// restore the pre-swap shaders. Renderers added after that capture get the new shader but
        /// are not restored.
        /// </summary>
        public void Set(Shader shader) {
            this.shader = shader;
            // Will update shaderMap. Store affected material and its original shader on the map.
            var remap = false;
            if(shaderMap == null) {
                remap = true;
                shaderMap = new Dictionary<SkinnedMeshRenderer, Shader>();
                materials = new List<Material>();
            }
            // Locate affected meshes.
            var renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach(var render in renderers) {
                if(remap) {
                    // Renderer.material makes a per-renderer material instance on first access, so
                    // the list holds those instances and shared materials stay untouched.
                    shaderMap[render] = render.material.shader;
                    materials.Add(render.material);
                }
                render.material.shader = shader;
            }
        }

        public void Reset() {
            // Nothing was swapped since the last Reset.
            if(shaderMap == null) {
                return;
            }
            foreach(var renderer in shaderMap.Keys) {
                renderer.material.shader = shaderMap[renderer];
            }
            // Clear shaderMap.
            shaderMap = null;
        }
    }
}
