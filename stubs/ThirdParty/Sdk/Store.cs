// Stand-in for the store SDK (in-app purchases). Nothing is sold here: every product asked for is
// validated with its id as its title and no price, and a purchase ends failed, unpaid, unless a test's
// own call sets TestCompletesPurchases, when it completes with a made-up transaction and receipt. The
// wallet recommends no subscription unless a test's own call sets some.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.IAP
{
    public interface IIAPProduct
    {
        string productIdentifier { get; }
        string title { get; }
        string description { get; }
        decimal price { get; }
        string priceAsString { get; }
        string currencyCode { get; }
        string countryCode { get; }
    }

    public class Product : IIAPProduct
    {
        public string productIdentifier { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public decimal price { get; set; }
        public string priceAsString { get; set; }
        public string currencyCode { get; set; }
        public string countryCode { get; set; }
    }

    public interface IIAP
    {
        event Action<bool> onProductsValidated;
        event Action<string> onTransactionStarted;
        event Action<string, int, string, string> onTransactionCompleted;
        event Action<string, int, string, string> onTransactionRestored;
        event Action<string> onTransactionCancelled;
        event Action<string, string, int> onTransactionFailed;

        void ValidateProducts(string[] productIds);
        IIAPProduct[] GetValidatedProducts();
        void StartProcessing();
        void StartTransaction(string productId);
        void FinalizeTransaction(string transactionId);
    }

    public class AIAP : IIAP
    {
        public static bool TestCompletesPurchases;

        readonly List<IIAPProduct> mProducts = new List<IIAPProduct>();

        public event Action<bool> onProductsValidated;
        public event Action<string> onTransactionStarted;
        public event Action<string, int, string, string> onTransactionCompleted;
        public event Action<string, int, string, string> onTransactionRestored;
        public event Action<string> onTransactionCancelled;
        public event Action<string, string, int> onTransactionFailed;

        public void ValidateProducts(string[] productIds)
        {
            mProducts.Clear();
            foreach (string id in productIds)
            {
                mProducts.Add(new Product { productIdentifier = id, title = id, description = string.Empty, priceAsString = string.Empty, currencyCode = "USD", countryCode = "US" });
            }
            if (onProductsValidated != null) onProductsValidated(true);
        }

        public IIAPProduct[] GetValidatedProducts() { return mProducts.ToArray(); }

        public void StartProcessing() { Debug.Log("[Store] Processing transactions."); }

        public void StartTransaction(string productId)
        {
            if (onTransactionStarted != null) onTransactionStarted(productId);
            if (TestCompletesPurchases)
            {
                string transactionId = Guid.NewGuid().ToString("N");
                if (onTransactionCompleted != null) onTransactionCompleted(productId, 1, transactionId, "receipt-" + transactionId);
            }
            else if (onTransactionFailed != null)
            {
                onTransactionFailed(productId, "Payment not completed.", 2);
            }
        }

        public void FinalizeTransaction(string transactionId) { Debug.Log("[Store] Finalized transaction " + transactionId); }
    }
}

namespace Zenmetor.Plugins.AInAppPurchase
{
    public enum StoreCapability
    {
        AmazonSubscriptionRecommendation,
        GoogleSubscriptionRecommendation,
    }

    public class GWSubscriptionRecommendation_Unity
    {
        public string m_storeSkuCode;
        public string m_displayUrl;
    }

    public static class GWalletHelper
    {
        public static GWSubscriptionRecommendation_Unity[] subscription_recommendations = new GWSubscriptionRecommendation_Unity[0];

        public static bool IsSubscriptionRecommendationAvailable() { return subscription_recommendations.Length > 0; }
    }

    public static class Marketplace
    {
        // This store offers subscription recommendations; the wallet says whether there are any.
        public static bool IsSupported(StoreCapability capability) { return true; }

        public static void LaunchGetMoreGames() { Debug.Log("[Store] Launch get more games."); }
    }
}
