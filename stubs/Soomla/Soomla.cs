// Stand-in for the Soomla Store billing service. There is no store here: a purchase is never paid,
// so BuyItem gives nothing and OnMarketPurchase is never raised by it. Only a test's own call to
// GiveItem puts an item in the inventory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public class PurchasableVirtualItem
    {
        public string ItemId;

        public PurchasableVirtualItem(string itemId) { ItemId = itemId; }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

        /// <summary>Unpaid: nothing is bought.</summary>
        public static void BuyItem(string itemId) { Debug.Log("store: purchase of " + itemId + " not paid"); }

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return Balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        public static void GiveItem(string itemId, int amount) { Balances[itemId] = GetItemBalance(itemId) + amount; }
    }
}
