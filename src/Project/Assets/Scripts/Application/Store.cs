/*
 * Sells store items for hard or soft currency, real money or a rewarded video, and delivers soft,
 * hard or pack output. Buy checks the output and free pack slots before any payment. Currency
 * purchases are debited and credited at once. Money and video purchases return immediately and
 * finish later in the Paid or Refused callbacks. Results are reported through Finish, which logs
 * failures and calls the callback with the transaction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor.Injection;
using UnityEngine.Purchasing;

namespace App
{
    public class Store : MonoBehaviour
    {
        public enum Currency
        {
            hard,
            soft,
            money,
            offers,
            video
        }

        public enum Resource
        {
            hard,
            soft,
            money,
            pack
        }

        public List<StoreItem> items = new List<StoreItem>();

        [Inject(false)]
        private Wallet wallet;

        [Inject(false)]
        private PackManager packs;

        [Inject(false)]
        private TapjoyPlacements placements;

        [Inject(false)]
        private GameAnalytics analytics;

        void Start()
        {
            Injector.Inject(this);
        }

        public List<StoreItem> GetItems(Resource output)
        {
            // Lists the items that have the given output, for example every item selling hard
            // currency.
            return items.FindAll(item => item.output == output);
        }

        public void Buy(StoreItem item, UnityAction<StoreTransaction> callback)
        {
            StoreTransaction transaction = new StoreTransaction(item);
            Wallet.UpdateReason reason = new Wallet.UpdateReason("store_buy", item.id);

            // Only soft, hard and pack outputs can be delivered, so money output is rejected.
            if (item.output != Resource.soft && item.output != Resource.hard && item.output != Resource.pack)
            {
                transaction.error = "output_unavailable";
            }
            else if (item.output == Resource.pack && packs.IsFull())
            {
                transaction.error = "no_free_slot";
            }
            else if (item.input == Currency.hard || item.input == Currency.soft)
            {
                // Float prices are rounded up, so a price of 4.2 costs 5.
                if (wallet.Debit(Mathf.CeilToInt(item.GetPrice()), item.input, reason))
                {
                    Credit(transaction, reason);
                }
                else
                {
                    // The error names the currency, for example not_enough_soft.
                    transaction.error = "not_enough_" + item.input;
                }
            }
            else if (item.input == Currency.money)
            {
                // Returns before Finish; Paid or Refused completes the transaction when the
                // purchase result arrives.
                StoreController.InitiatePurchase(item.id, id => Paid(transaction, reason, callback), (id, failure) => Refused(transaction, failure.ToString(), callback));
                return;
            }
            else if (item.input == Currency.video)
            {
                // A watched video pays like a purchase, and a cancelled one fails with
                // video_cancelled.
                placements.Show(TapjoyPlacementType.ShopFreeVideo, () => Paid(transaction, reason, callback), () => Refused(transaction, "video_cancelled", callback));
                return;
            }
            else
            {
                // Any remaining input, such as offers, fails with offers_unavailable.
                transaction.error = item.input + "_unavailable";
            }

            Finish(transaction, callback);
        }

        private void Paid(StoreTransaction transaction, Wallet.UpdateReason reason, UnityAction<StoreTransaction> callback)
        {
            Credit(transaction, reason);
            Finish(transaction, callback);
        }

        private void Refused(StoreTransaction transaction, string error, UnityAction<StoreTransaction> callback)
        {
            transaction.error = error;
            Finish(transaction, callback);
        }

        private void Finish(StoreTransaction transaction, UnityAction<StoreTransaction> callback)
        {
            if (!transaction.success)
            {
                Debug.LogWarning("Store: " + transaction.item.id + " not bought, " + transaction.error);
            }

            callback(transaction);
        }

        private void Credit(StoreTransaction transaction, Wallet.UpdateReason reason)
        {
            StoreItem item = transaction.item;
            if (item.output == Resource.pack)
            {
                // GetValue is the pack count here, and the pack manager stops adding once its
                // slots are full.
                packs.Give(item.packRef, item.GetValue());
            }
            else
            {
                wallet.Add(item.output, item.GetValue(), reason);
            }
            // success is set only after delivery, and Finish logs any transaction that lacks it.
            transaction.success = true;
            analytics.ProductBuy(item);
        }
    }
}
