// Stand-in for the Tapjoy SDK's Tapjoy class (Tapjoy SDK, not available here).
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();
		public delegate void OnVideoStartHandler();
		public delegate void OnVideoErrorHandler(string status);
		public delegate void OnVideoCompleteHandler();
		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnGetCurrencyBalanceResponseFailureHandler(string error);
		public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnSpendCurrencyResponseFailureHandler(string error);
		public delegate void OnAwardCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnAwardCurrencyResponseFailureHandler(string error);
		public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);

		const string NotConnected = "Tapjoy is not connected";

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;
		public static event OnVideoStartHandler OnVideoStart;
		public static event OnVideoErrorHandler OnVideoError;
		public static event OnVideoCompleteHandler OnVideoComplete;
		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;
		public static event OnAwardCurrencyResponseHandler OnAwardCurrencyResponse;
		public static event OnAwardCurrencyResponseFailureHandler OnAwardCurrencyResponseFailure;
		public static event OnEarnedCurrencyHandler OnEarnedCurrency;

		/// <summary>
		/// Always false, so OnConnectSuccess and the other success events are never raised.
		/// </summary>
		public static bool IsConnected
		{
			get { return false; }
		}

		public static void SetUserID(string userId)
		{
			Debug.Log("Tapjoy: SetUserID " + userId);
		}

		public static void ActionComplete(string actionID)
		{
			Debug.Log("Tapjoy: ActionComplete " + actionID);
		}

		/// <summary>
		/// Raises the failure event at once with the fixed message, where Tapjoy would reach its
		/// servers and answer later; SpendCurrency and AwardCurrency do the same.
		/// </summary>
		public static void GetCurrencyBalance()
		{
			Debug.Log("Tapjoy: GetCurrencyBalance: " + NotConnected);
			if (OnGetCurrencyBalanceResponseFailure != null)
				OnGetCurrencyBalanceResponseFailure(NotConnected);
		}

		public static void SpendCurrency(int amount)
		{
			Debug.Log("Tapjoy: SpendCurrency " + amount + ": " + NotConnected);
			if (OnSpendCurrencyResponseFailure != null)
				OnSpendCurrencyResponseFailure(NotConnected);
		}

		public static void AwardCurrency(int amount)
		{
			Debug.Log("Tapjoy: AwardCurrency " + amount + ": " + NotConnected);
			if (OnAwardCurrencyResponseFailure != null)
				OnAwardCurrencyResponseFailure(NotConnected);
		}

		public static void ShowDefaultEarnedCurrencyAlert()
		{
			Debug.Log("Tapjoy: ShowDefaultEarnedCurrencyAlert");
		}
	}
}
