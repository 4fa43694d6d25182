/*
 * Moves this object along its lane from lane.input node by node, and lane must be set before
 * Start. Each frame Move spends movementSpeed times deltaTime along straight segments, carrying
 * leftover distance past every node it reaches. When no node is left it raises onEnd and destroys
 * itself. position tracks the point on the path; the transform sits at that point plus offset
 * turned by the heading, and distanceToEnd is recomputed every frame.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    // Walks the nodes of its Lane at its speed, then leaves it
    public class LaneFollower : MonoBehaviour
    {
        public class Event : UnityEvent<LaneFollower>
        {
        }

        public Stat movementSpeed = new Stat(1);

        [HideInInspector]
        public Lane lane;
        [HideInInspector]
        public Vector3 offset;

        [ReadOnly]
        public float distanceToEnd;

        [Header("Events")]
        public Event onEnd = new Event();

        /// <summary>
        /// Node being walked toward; null means past the last node.
        /// </summary>
        LaneNode target;
        Vector3 position;
        Quaternion direction = Quaternion.identity;

        void Start()
        {
            target = lane.input;
            position = transform.position;
            Move(0);
        }

        void Update()
        {
            Move(movementSpeed.value * Time.deltaTime);
        }

        void Move(float step)
        {
            while (target != null)
            {
                Vector3 toTarget = target.transform.position - position;
                float distance = toTarget.magnitude;

                // E.g. step 3 with the node 2 away: the node is reached with 1 left, then the next
                // loop moves 1 toward the following node.
                if (distance > step)
                {
                    direction = Quaternion.LookRotation(toTarget);
                    position += toTarget * (step / distance);
                    break;
                }

                position = target.transform.position;
                step -= distance;
                target = target.next;
            }

            // onEnd listeners run before Destroy, while the object still exists.
            if (target == null)
            {
                distanceToEnd = 0;
                onEnd.Invoke(this);
                Destroy(gameObject);
                return;
            }

            Place();
        }

        void Place()
        {
            transform.position = position + direction * offset;
            transform.rotation = direction;
            // Remaining distance to the target plus the target's chain length, minus offset.z,
            // since the transform is shifted forward by offset.z; e.g. 2 + 10 - 0.5 = 11.5.
            distanceToEnd = Vector3.Distance(position, target.transform.position) + target.DistanceToEnd() - offset.z;
        }
    }
}
