using UnityEngine;

namespace App
{
    // Changes the speed of the lane followers it is applied to; each (enemy, source) is reported
    public class LaneFollowerSpeedChanger : MonoBehaviour
    {
        public static EnemyEvent onEnemyApply = new EnemyEvent();
    }
}
