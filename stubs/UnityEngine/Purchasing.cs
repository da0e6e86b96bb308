// Stand-in for the store billing service (UnityEngine.Purchasing), not the service: it
// initializes the listener with the products the builder added (no receipt, available) and answers
// every purchase unpaid through OnPurchaseFailed. Only a test's own call (TestGrantReceipt,
// TestCompletePaid) makes a product owned or a purchase paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool hasReceipt;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] more) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static StoreController Controller { get; private set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller = new StoreController(listener);
            builder.products.ForEach(d => Controller.products.all.Add(new Product { definition = d }));
            // In this stub OnInitialized runs before Initialize returns; Unity's Initialize
            // returns first and reports to the listener later.
            listener.OnInitialized(Controller, new Extensions());
        }

        private class Extensions : IExtensionProvider
        {
        }
    }

    public class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        internal StoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            Debug.Log("Store stand-in: purchase of '" + product.definition.id + "' not paid");
            // Every purchase fails here with PaymentDeclined and no store flow opens, unlike
            // Unity, which starts the platform's purchase flow.
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>For tests only: the product is owned, as a receipt from an earlier purchase.</summary>
        public void TestGrantReceipt(string id) => products.WithID(id).hasReceipt = true;

        /// <summary>For tests only: the store reports the product as paid.</summary>
        public PurchaseProcessingResult TestCompletePaid(string id)
        {
            Product product = products.WithID(id);
            product.hasReceipt = true;
            return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}
