/*
 * Declares a MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace App
{
    public class TapjoyTrackPurchase : MonoBehaviour
    {
    }
}
