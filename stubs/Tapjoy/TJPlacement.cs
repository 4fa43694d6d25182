// Stand-in for the Tapjoy SDK's TJPlacement and TJActionRequest (Tapjoy SDK, not available here).
namespace TapjoyUnity
{
	public class TJPlacement
	{
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		string name;

		public string GetName()
		{
			return name;
		}
	}

	public class TJActionRequest
	{
	}
}
