// Stand-in for the Soomla Store billing plug-in. No store is reached and nothing is paid: a purchase
// is reported only when a caller (a test) invokes StoreEvents.OnItemPurchased itself; a restore
// finishes with nothing restored.
using System;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
    }

    public class PurchasableVirtualItem
    {
        public string ItemId;
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static Action<bool> OnRestoreTransactionsFinished;
    }

    public static class SoomlaStore
    {
        public static void Initialize(IStoreAssets assets)
        {
            Console.WriteLine("[Store] initialized with " + assets.GetType().Name);
        }

        public static void RestoreTransactions()
        {
            if (StoreEvents.OnRestoreTransactionsFinished != null)
            {
                StoreEvents.OnRestoreTransactionsFinished(true);
            }
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            Console.WriteLine("[Store] purchase of " + itemId + " not paid");
        }

        public static void TakeItem(string itemId, int amount)
        {
            Console.WriteLine("[Store] took " + amount + " of " + itemId);
        }
    }
}
