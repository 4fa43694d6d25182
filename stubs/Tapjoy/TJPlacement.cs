// Stand-in for the Tapjoy SDK's TJPlacement and TJActionRequest (Tapjoy SDK, not available here).
namespace TapjoyUnity
{
	public class TJPlacement
	{
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		public delegate void OnContentDismissHandler(TJPlacement placement);

		public static event OnContentDismissHandler OnContentDismiss;

		string name;

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement { name = placementName };
		}

		/// <summary>
		/// Only logs: no content is fetched and no placement event is ever raised.
		/// </summary>
		public void RequestContent()
		{
			UnityEngine.Debug.Log("Tapjoy: RequestContent " + name + ": Tapjoy is not connected");
		}

		public bool IsContentReady()
		{
			return false;
		}

		public void ShowContent()
		{
			UnityEngine.Debug.Log("Tapjoy: ShowContent " + name + ": no content");
		}

		public string GetName()
		{
			return name;
		}
	}

	public class TJActionRequest
	{
	}
}
