/*
 * Spawns one UpgradeItem per upgraded stat under this transform, and clears existing children when
 * it starts.
 */
using App;
using UnityEngine;

namespace UI
{
    public class UpgradesBox : MonoBehaviour
    {
        #region Member Fields

        public GameObject statPrefab;

        #endregion

        #region Unity

        private void Start()
        {
            // Items added before Start runs are destroyed here too.
            Empty();
        }

        #endregion

        #region Local

        public void Add(Stat stat, float difference)
        {
            GameObject go = Instantiate(statPrefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            go.transform.SetParent(this.transform, false);
            go.SetActive(true);
            UpgradeItem item = go.GetComponent<UpgradeItem>();
            item.UpdateInfo(stat, difference);
        }

        public void Empty()
        {
            // Destroy is deferred to the end of the frame, so enumerating the children while
            // destroying them is fine.
            foreach (Transform child in transform)
                Destroy(child.gameObject);
        }

        #endregion
    }
}
