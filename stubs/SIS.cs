// Stand-in for the purchase package and its store: nothing is ever paid. Only a test's own call
// (adding to DBManager.bought, internal to the tests) marks a product bought.
using System.Collections.Generic;
using UnityEngine;

namespace SIS
{
    public static class DBManager
    {
        internal static readonly HashSet<string> bought = new HashSet<string>();
        public static bool isPurchased(string id) => bought.Contains(id);
    }

    public static class IAPManager
    {
        public static void PurchaseProduct(string id) => Debug.Log("Store: " + id + " not paid");
    }
}
