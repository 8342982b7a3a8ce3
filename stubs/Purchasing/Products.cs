// Stand-in for the engine's in-app purchasing: product types, definitions and products, and the
// collection the store controller holds.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    /// <summary>
    /// The product ids that each store knows a product by (id, store name).
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store) { ids.Add(new KeyValuePair<string, string>(id, store)); }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public bool availableToPurchase { get; internal set; }
        /// <summary>The store's receipt of the last purchase; null before one.</summary>
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
                products.Add(new Product(definition) { availableToPurchase = true });
        }

        /// <summary>The product with that id; null when none.</summary>
        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }
}
