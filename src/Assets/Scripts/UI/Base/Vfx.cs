/*
 * Describes one effect prefab and spawns it at a position under a parent, adding offset and
 * applying a uniform scale. Spawn uses origin and places the clone at origin's position under
 * origin's parent. SpawnInto parents the clone to the given transform.
 */
using UnityEngine;

namespace UI
{
  [System.Serializable]
  public class Vfx
  {
    public GameObject prefab;
    [Tooltip("If mobile has a different prefab (optional)")]
    public GameObject mobilePrefab;
    [Tooltip("Position offset (optional)")]
    public Vector3 offset;
    [Tooltip("Origin to use Spawn() (optional)")]
    public Transform origin;
    [Tooltip("Some FX prefabs does not like scaling!")]
    public float scale = 1;

    public void Spawn()
    {
      if (origin != null)
      {
        SpawnFrom(origin);
      }
      else
      {
        Debug.LogError("Please set origin");
      }
    }

    public GameObject SpawnFrom(Transform from)
    {
      return Spawn(from.position, from.parent, Quaternion.identity);
    }

    public GameObject SpawnInto(Transform into)
    {
      return Spawn(into.position, into.transform, Quaternion.identity);
    }

    public GameObject Spawn(Vector3 position, Transform into, Quaternion rotation)
    {
      if (prefab == null && mobilePrefab == null)
      {
        return null;
      }

      // prefab is used whenever it is set, and mobilePrefab only when prefab is empty. With
      // neither set, this method returns null before this line.
      GameObject current = GameObject.Instantiate(prefab != null ? prefab : mobilePrefab, position + offset, rotation);

      current.transform.SetParent(into);
      current.transform.localScale = new Vector3(scale, scale, scale);

      return current;
    }
  }
}
