/*
 * Only sets the gizmo colour to yellow when gizmos draw, selected or not; it draws nothing itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
  public class Placeholder : MonoBehaviour
  {
    private void OnDrawGizmos()
    {
      Gizmos.color = Color.yellow;
    }

    private void OnDrawGizmosSelected()
    {
      Gizmos.color = Color.yellow;
    }
  }
}
