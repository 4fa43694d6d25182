// Stand-in for Unity IAP (UnityEngine.Purchasing), the app-store billing service (not available here): a purchase answers unpaid unless a test's own call sets it to pay.
using System;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		PurchasingUnavailable
	}

	public static class StoreController
	{
		public static bool paysInTests;

		public static void InitiatePurchase(string productId, Action<string> onPurchased, Action<string, PurchaseFailureReason> onFailed)
		{
			Debug.Log("Billing: " + productId + (paysInTests ? " paid" : " unpaid"));
			if (paysInTests)
			{
				onPurchased(productId);
			}
			else
			{
				onFailed(productId, PurchaseFailureReason.PurchasingUnavailable);
			}
		}
	}
}
