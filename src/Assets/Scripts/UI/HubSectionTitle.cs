/*
 * An empty MonoBehaviour with no fields or logic of its own.
 */
using UnityEngine;

namespace UI {
    public class HubSectionTitle : MonoBehaviour {
    }
}
