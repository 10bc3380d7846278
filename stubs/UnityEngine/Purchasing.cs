// Stand-in for Unity IAP (UnityEngine.Purchasing): written from this project's callers, not from Unity's code.
// Billing always answers unpaid: Initialize answers at once with the builder's products, each priced "$0.99", and
// every InitiatePurchase fails. Nothing here ever calls ProcessPurchase; only a test's own call can complete a sale:
//     Product p = UnityPurchasing.controller.products.WithID(id);  listener.ProcessPurchase(new PurchaseEventArgs(p));
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        UserCancelled
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, string price)
        {
            this.definition = definition;
            metadata = new ProductMetadata(price);
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> products = new List<Product>();

        internal ProductCollection(IEnumerable<Product> products) { this.products.AddRange(products); }

        /// <summary>The product with that store id, or null.</summary>
        public Product WithID(string id)
        {
            foreach (Product p in products)
                if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        /// <summary>A completed sale of product, for a test to hand to IStoreListener.ProcessPurchase.</summary>
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The controller that the latest Initialize handed to its listener (for a test to find products).</summary>
        public static IStoreController controller { get; private set; }

        /// <summary>Answers listener.OnInitialized at once with a controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (ProductDefinition d in builder.definitions) products.Add(new Product(d, "$0.99"));
            var store = new Store(listener, new ProductCollection(products));
            controller = store;
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The controller and extension provider that Initialize hands out.</summary>
    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>Never sells: reports the attempt and answers listener.OnPurchaseFailed.</summary>
        public void InitiatePurchase(Product product)
        {
            PurchaseFailureReason reason = PurchaseFailureReason.PurchasingUnavailable;
            Engine.Report("purchase", product.definition.id + " failed: " + reason);
            listener.OnPurchaseFailed(product, reason);
        }

        public T GetExtension<T>() { return this is T extension ? extension : default(T); }

        /// <summary>Nothing was ever bought, so there is nothing to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Report("purchase", "restore failed: nothing bought");
            callback(false);
        }
    }
}
