// Stand-in for UnityEngine.Purchasing (in-app billing): the store knows the products it is given
// and answers every purchase "not paid" (PaymentDeclined). Only a test's own call to
// StandInStore.ApproveNextPurchase makes the next purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum AppStore { NotSpecified, GooglePlay, AppleAppStore, fake }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
        public static StandardPurchasingModule Instance(AppStore store) => new StandardPurchasingModule();
        public AppStore appStore => AppStore.NotSpecified;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "JPY";
        public decimal localizedPrice { get; internal set; }
    }
    public class Product
    {
        internal Product(ProductDefinition d) { definition = d; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }
    public class ProductCollection
    {
        readonly List<Product> m_Products;
        internal ProductCollection(List<Product> products) { m_Products = products; }
        public Product WithID(string id) => m_Products.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => m_Products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        public Product[] all => m_Products.ToArray();
    }
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { m_Products.Add(new ProductDefinition(id, id, type)); return this; }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) => AddProduct(id, type);
        /// <summary>
        /// Gives null for every configuration type in this stub; Unity returns the store's
        /// configuration object.
        /// </summary>
        public T Configure<T>() where T : class => null;
    }
    /// <summary>
    /// Maps the id to itself and drops the store names here; in Unity each named store maps to this
    /// id.
    /// </summary>
    public class IDs : Dictionary<string, string> { public void Add(string id, params string[] stores) { this[id] = id; } }

    public static class UnityPurchasing
    {
        /// <summary>Initializes on the frame loop's next frame, as the store answers later.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.m_Products.Select(d => new Product(d)).ToList());
            Engine.Schedule(0f, 0f, () => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store: every purchase is declined unless a test's own call approved the next one.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool s_ApproveNext;
        static int s_Transactions;
        readonly IStoreListener m_Listener;
        internal StandInStore(IStoreListener listener, List<Product> products) { m_Listener = listener; this.products = new ProductCollection(products); }

        /// <summary>For a test's own call only: the next purchase goes through, once.</summary>
        public static void ApproveNextPurchase() => s_ApproveNext = true;

        public ProductCollection products { get; }
        public void InitiatePurchase(Product product, string payload)
        {
            bool paid = s_ApproveNext;
            s_ApproveNext = false;
            Engine.Schedule(0f, 0f, () =>
            {
                if (product == null) { m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
                if (!paid) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = "standin-" + (++s_Transactions);
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + payload + "\"}";
                // The returned PurchaseProcessingResult is discarded, so Pending and Complete act
                // alike here; in Unity Pending keeps the transaction open until
                // ConfirmPendingPurchase.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
        public void InitiatePurchase(string productId, string payload) => InitiatePurchase(products.WithID(productId), payload);
        public void InitiatePurchase(Product product) => InitiatePurchase(product, "");
        public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId), "");
        public void ConfirmPendingPurchase(Product product) { }
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        /// <summary>
        /// Reports success at once without replaying past purchases; Unity calls ProcessPurchase
        /// again for each restored one.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);
    }
}
