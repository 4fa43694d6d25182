/*
 * Drops a pickup worth the amount stat where its unit dies.
 */
using UnityEngine;

namespace App
{
	// Drops a ResourcePickup where its unit dies
	[RequireComponent(typeof(Health))]
	public class ResourceDropper : MonoBehaviour
	{
		public Stat amount = new Stat(10);
		public ResourcePickup pickupPrefab;

		void Start()
		{
			GetComponent<Health>().onDeath.AddListener(OnDeath);
		}

		void OnDeath(Health health, Transform from)
		{
			ResourcePickup pickup = Instantiate(pickupPrefab, transform.position, Quaternion.identity);
			// RoundToInt rounds halves to even, so 10.5 gives 10.
			pickup.amount = Mathf.RoundToInt(amount.value);
		}
	}
}
