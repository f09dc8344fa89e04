// Stand-in for the Soomla store library with its Bazaar market: the store, its events and the core events object.
// These machines have no market, so a purchase ends cancelled; only a test may set TestAnswerPaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
    public class CoreEvents : MonoBehaviour
    {
    }
}

namespace Soomla.Profile
{
    internal static class ProfileNamespaceStandIn
    {
    }
}

namespace Soomla.Store
{
    public class StoreEvents : MonoBehaviour
    {
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        // A game started anew (a test) has none of the last game's listeners.
        static StoreEvents()
        {
            EngineLoop.Resetting += () =>
            {
                OnMarketPurchase = null;
                OnMarketPurchaseCancelled = null;
                OnRestoreTransactionsStarted = null;
                OnRestoreTransactionsFinished = null;
            };
        }

        internal static void MarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
        {
            if (OnMarketPurchase != null)
            {
                OnMarketPurchase(item, payload, extra);
            }
        }

        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item)
        {
            if (OnMarketPurchaseCancelled != null)
            {
                OnMarketPurchaseCancelled(item);
            }
        }

        internal static void RestoreTransactions()
        {
            if (OnRestoreTransactionsStarted != null)
            {
                OnRestoreTransactionsStarted();
            }
            // Nothing was ever bought on this machine's market, so there is nothing to restore.
            if (OnRestoreTransactionsFinished != null)
            {
                OnRestoreTransactionsFinished(true);
            }
        }
    }

    public static class SoomlaStore
    {
        // Set only by a test: the market then answers a purchase as paid.
        public static bool TestAnswerPaid;

        private static IStoreAssets assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            EngineLoop.Post(StoreEvents.RestoreTransactions);
        }

        public static void BuyMarketItem(string productId, string payload)
        {
            PurchasableVirtualItem item = FindByProductId(productId);
            if (item == null)
            {
                Debug.Log("Store: no market item " + productId);
                return;
            }
            bool paid = TestAnswerPaid;
            EngineLoop.Post(() =>
            {
                if (paid)
                {
                    Dictionary<string, string> extra = new Dictionary<string, string>();
                    extra["token"] = Guid.NewGuid().ToString("N");
                    StoreEvents.MarketPurchase(item, payload, extra);
                }
                else
                {
                    StoreEvents.MarketPurchaseCancelled(item);
                }
            });
        }

        private static PurchasableVirtualItem FindByProductId(string productId)
        {
            if (assets == null || string.IsNullOrEmpty(productId))
            {
                return null;
            }
            List<PurchasableVirtualItem> items = new List<PurchasableVirtualItem>();
            items.AddRange(assets.GetCurrencyPacks());
            items.AddRange(assets.GetGoods());
            foreach (PurchasableVirtualItem item in items)
            {
                if (item.PurchaseType.MarketItem.ProductId == productId)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
