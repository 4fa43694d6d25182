using UnityEngine;

namespace App
{
    // A point of a Lane, linked to the next one
    public class LaneNode : MonoBehaviour
    {
        public LaneNode next;

        public float DistanceToEnd()
        {
            if (next == null)
            {
                return 0;
            }
            return Vector3.Distance(transform.position, next.transform.position) + next.DistanceToEnd();
        }
    }
}
