using UnityEngine;

namespace UI {
// Title shown over a Hub section
public class HubSectionTitle : MonoBehaviour {
}}
