// Stand-in for the engine's in-app purchasing: configuration, initialization and the store.
// The stand-in store takes no money: every purchase is answered unpaid (OnPurchaseFailed) unless a
// test has set StandInStore.payForTests, and then the purchase goes through (ProcessPurchase).
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        internal string googlePlayPublicKey;

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(IStoreConfiguration)this; }

        public void SetPublicKey(string key) { googlePlayPublicKey = key; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Opens the stand-in store with the configured products, all available, and hands it to
        /// the listener.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, new ProductCollection(builder.definitions));
            Debug.Log("[Store] initialized with " + builder.definitions.Count + " products");
            listener.OnInitialized(store, store);
        }

        /// <summary>Forgets the transactions the store has completed.</summary>
        public static void ClearTransactionLog()
        {
            Debug.Log("[Store] transaction log cleared (" + StandInStore.transactionLog.Count + " entries)");
            StandInStore.transactionLog.Clear();
        }
    }

    /// <summary>
    /// The stand-in store: no payment service behind it.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// FOR TESTS ONLY: when a test sets this to true, purchases are paid; otherwise every
        /// purchase is answered unpaid. The game never sets it.
        /// </summary>
        public static bool payForTests;

        internal static readonly List<string> transactionLog = new List<string>();

        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                Debug.Log("[Store] purchase refused: product unavailable");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!payForTests)
            {
                Debug.Log("[Store] purchase of " + product.definition.id + ": not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string transactionId = Guid.NewGuid().ToString("N");
            product.receipt = Receipt(transactionId, product.definition.id);
            transactionLog.Add(transactionId);
            Debug.Log("[Store] purchase of " + product.definition.id + ": paid");
            PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            Debug.Log("[Store] purchase of " + product.definition.id + " processed: " + result);
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(IStoreExtension)this; }

        /// <summary>No purchases are kept by this store, so there is nothing to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[Store] restore transactions: nothing to restore");
            callback(false);
        }

        // A receipt laid out as the game's receipt check reads it: a Payload whose "json" part
        // holds the purchase token.
        private static string Receipt(string transactionId, string productId)
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            string json = JsonSerializer.Serialize(new { productId = productId, purchaseToken = transactionId }, options);
            string payload = JsonSerializer.Serialize(new { json = json, signature = "" }, options);
            return JsonSerializer.Serialize(new { Store = GooglePlay.Name, TransactionID = transactionId, Payload = payload }, options);
        }
    }
}
