/*
 * Copies the inspector's curve collection into the static Animations.curves on Awake and keeps
 * this object across scene loads.
 */
using UnityEngine;

namespace UI
{
    public class AnimationsSetup : MonoBehaviour {

        public AnimationCurves curvesCollection;

        void Awake(){
            Animations.curves = curvesCollection;
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy(){
        }
    }
}
