/*
 * Holds and persists the player's soft and hard currency under the wallet key. Every balance
 * change after loading goes through Add, which updates the balance, saves, reports to analytics
 * and raises onChange unless told not to. Debit checks the balance first and then calls Add with a
 * negative amount. The first load with nothing stored seeds the start amounts and saves them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    public class Wallet : BaseManager
    {
        public const string STORAGE_KEY = "wallet";

        #region State
        [Serializable]
        public class SaveState
        {
            public int soft;
            public int hard;
        }

        SaveState state;
        #endregion

        /// <summary>
        /// Explains why a balance changed: a type such as store_buy plus optional data such as an
        /// item id. It is logged and passed to analytics.
        /// </summary>
        public class UpdateReason
        {
            public string type;
            public string data;

            public UpdateReason(string type, string data = null)
            {
                this.type = type;
                this.data = data;
            }
        }

        [Header("New game")]
        public int startSoft;
        public int startHard;

        [NonSerialized]
        public UnityEvent onChange = new UnityEvent();

        [Inject(false)]
        GameAnalytics analytics;

        public int soft
        {
            get
            {
                return state.soft;
            }
        }

        public int hard
        {
            get
            {
                return state.hard;
            }
        }

        void Awake()
        {
            storageKey = STORAGE_KEY;
        }

        public float Get(Store.Resource resource)
        {
            switch (resource)
            {
                case Store.Resource.soft:
                    return state.soft;
                case Store.Resource.hard:
                    return state.hard;
                // Money and pack are not held by the wallet and read as 0.
                default:
                    return 0;
            }
        }

        public bool HasEnough(int amount, Store.Currency currency)
        {
            // Currencies other than soft and hard map to money, which reads 0, so only amounts of
            // 0 or less pass.
            return amount <= Get(GetResource(currency));
        }

        public bool Debit(int amount, Store.Currency currency, UpdateReason reason)
        {
            // A negative amount is refused because passing it on would add currency. With 100
            // soft, Debit(30) leaves 70, while Debit(-30) returns false.
            if (amount < 0 || !HasEnough(amount, currency))
            {
                return false;
            }

            Add(GetResource(currency), -amount, reason);
            return true;
        }

        /// <summary>
        /// amount may be negative. Returns the new balance, or 0 without saving for a resource the
        /// wallet does not hold.
        /// </summary>
        public float Add(Store.Resource resource, int amount, UpdateReason reason, bool notify = true)
        {
            if (resource == Store.Resource.soft)
            {
                state.soft += amount;
            }
            else if (resource == Store.Resource.hard)
            {
                state.hard += amount;
            }
            else
            {
                Debug.LogError("Wallet does not hold " + resource);
                return 0;
            }

            Debug.Log("Wallet " + resource + " " + amount + " (" + reason.type + " " + reason.data + ")");
            Save();
            analytics.WalletUpdate(resource == Store.Resource.hard ? Store.Currency.hard : Store.Currency.soft, amount, reason);

            // With notify false the change is still saved and reported, but onChange is not
            // raised.
            if (notify)
            {
                onChange.Invoke();
            }

            return Get(resource);
        }

        private Store.Resource GetResource(Store.Currency currency)
        {
            switch (currency)
            {
                case Store.Currency.soft:
                    return Store.Resource.soft;
                case Store.Currency.hard:
                    return Store.Resource.hard;
                default:
                    return Store.Resource.money;
            }
        }

        protected override void Load()
        {
            state = storage.Get<SaveState>(STORAGE_KEY);

            // Nothing stored means a new game, so the start amounts are written and saved right
            // away.
            if (state == null)
            {
                state = new SaveState();
                state.soft = startSoft;
                state.hard = startHard;
                Save();
            }

            LoadComplete();
            // Raised after loading so that listeners show the loaded balances.
            onChange.Invoke();
        }

        public override void Save()
        {
            storage.Set(STORAGE_KEY, state);
        }
    }
}
