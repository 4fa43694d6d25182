/*
 * Spins its transform, or each child, endlessly at a constant speed, one full turn per duration.
 */
using UnityEngine;
using DG.Tweening;

public class RaysAnimation : MonoBehaviour {

    public bool rotateChildren;
    public float duration = 3f;
    public bool goesLeft = true;

	// Use this for initialization
	void Start () 
    {
        // A positive z turn is counterclockwise, so goesLeft maps to 1.
        int direction = goesLeft ? 1 : -1;
        if (rotateChildren)
        {
            var pos = 0;
            var max = transform.childCount;
            foreach (Transform t in transform)
            {
                var tween = Animate(t, direction);
                // Children are spread evenly over a turn. For example, 3 children with a 3 second
                // duration start at 0, 1 and 2 seconds.
                tween.Goto(duration / max * pos, true);
                pos++;
            }
        }
        else
        {
            Animate(transform, direction);
        }
	}

    Tweener Animate(Transform target, int direction)
    {
        // FastBeyond360 keeps the full 360 degree turn instead of the shortest path, and the tween
        // ignores timeScale.
        return target.DOLocalRotate(new Vector3(0, 0, target.rotation.eulerAngles.z + 360 * direction), duration, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(true);
    }
}
