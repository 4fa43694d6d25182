/*
 * Connects the game to the Tapjoy virtual-currency API. The public methods pass award, spend and
 * balance requests to the SDK, and the SDK reports the results later through its static events to
 * the handlers here. The handlers are attached in OnEnable and detached in OnDisable, so results
 * that arrive while the component is disabled are not received. Most handlers only log the
 * currency name and balance or the error. The earned-currency handler also shows the SDK's default
 * alert.
 */
using UnityEngine;
using TapjoyUnity;

namespace App
{
    public class TapjoyCurrency : MonoBehaviour
    {
        private void OnEnable()
        {
            // The SDK events are static, so each subscription here needs the matching removal in
            // OnDisable. Without it, the component would stay referenced and its handlers would
            // run after it is disabled or destroyed.
            Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
            TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest += HandleOnRewardRequest;
            Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
        }

        private void OnDisable()
        {
            Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
            TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
            Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
        }

        public void GetCurrencyBalance()
        {
            // This call does not return the balance. The result arrives through
            // HandleGetCurrencyBalanceResponse, or through HandleGetCurrencyBalanceResponseFailure
            // if the request fails.
            Tapjoy.GetCurrencyBalance();
        }

        public void SpendCurrency(int amount)
        {
            // The outcome is reported through HandleSpendCurrencyResponse or its failure handler,
            // each with the currency name and the new balance or the error.
            Tapjoy.SpendCurrency(amount);
        }

        public void AwardCurrency(int amount)
        {
            // The outcome is reported through HandleAwardCurrencyResponse or its failure handler.
            Tapjoy.AwardCurrency(amount);
        }

        public void HandleAwardCurrencyResponse(string currencyName, int balance)
        {
            Debug.Log("TapjoyIntegration :: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
        }

        public void HandleAwardCurrencyResponseFailure(string error)
        {
            Debug.Log("TapjoyIntegration :: HandleAwardCurrencyResponseFailure: " + error);
        }

        public void HandleSpendCurrencyResponse(string currencyName, int balance)
        {
            Debug.Log("TapjoyIntegration :: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
        }

        public void HandleSpendCurrencyResponseFailure(string error)
        {
            Debug.Log("TapjoyIntegration :: HandleSpendCurrencyResponseFailure: " + error);
        }

        public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
        {
            Debug.Log("TapjoyIntegration :: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        }

        public void HandleGetCurrencyBalanceResponseFailure(string error)
        {
            Debug.Log("TapjoyIntegration :: HandleGetCurrencyBalanceResponseFailure: " + error);
        }

        public void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
        {
        }

        /// <summary>
        /// Only logs the requested item and quantity. Nothing is granted to the player here.
        /// </summary>
        public void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
        {
            Debug.Log("TapjoyPlacement :: Request reward : " + itemId + " x" + quantity);
        }

        /// <summary>
        /// The SDK raises this event when currency has been earned, separately from the responses
        /// to requests made through this class.
        /// </summary>
        public void HandleEarnedCurrency(string currencyName, int amount)
        {
            Debug.Log("TapjoyCurrency :: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
            
            Tapjoy.ShowDefaultEarnedCurrencyAlert();
        }
    }
}
