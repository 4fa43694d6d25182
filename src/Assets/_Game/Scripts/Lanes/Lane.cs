using UnityEngine;

namespace App
{
    // A path enemies walk along, from its input node to the last node
    public class Lane : MonoBehaviour
    {
        public LaneNode input;

        public static Lane GetLane(string id)
        {
            foreach (Lane lane in FindObjectsOfType<Lane>())
            {
                if (lane.name == id)
                {
                    return lane;
                }
            }
            return null;
        }
    }
}
