// Stand-in for the in-app billing service (UnityEngine.Purchasing). The store answers unpaid:
// every purchase fails with PaymentDeclined and ProcessPurchase is never called from here.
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

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId
        {
            get { return id; }
        }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString, string localizedTitle)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedTitle = localizedTitle;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
    }

    public class Product
    {
        // Every product costs "$0.99" and is titled with its id.
        public Product(string id, ProductType type)
        {
            definition = new ProductDefinition(id, type);
            metadata = new ProductMetadata("$0.99", id);
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase
        {
            // Every product counts as purchasable in this stub, while in Unity this depends on
            // what the store reported for the product.
            get { return true; }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> products = new List<Product>();

        internal void Add(Product product)
        {
            products.Add(product);
        }

        // The product with this id, or null when the store does not know it.
        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (string.Equals(product.definition.id, id, StringComparison.Ordinal))
                    return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored in this stub, and each call gives a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            foreach (Product product in products)
            {
                if (string.Equals(product.definition.id, id, StringComparison.Ordinal))
                    return this;
            }
            products.Add(new Product(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Hands the listener a controller holding the builder's products at once.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            LocalStoreController controller = new LocalStoreController(listener);
            foreach (Product product in builder.products)
                controller.products.Add(product);
            // The listener is called before Initialize returns, while Unity's store initializes
            // asynchronously and reports later.
            listener.OnInitialized(controller, new LocalExtensionProvider());
        }
    }

    internal class LocalStoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public LocalStoreController(IStoreListener listener)
        {
            this.listener = listener;
            products = new ProductCollection();
        }

        public ProductCollection products { get; private set; }

        // Prints "store: purchase of ID not paid" and reports PaymentDeclined.
        public void InitiatePurchase(Product product)
        {
            if (product == null)
                return;
            Console.WriteLine("store: purchase of " + product.definition.id + " not paid");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    internal class LocalExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            // Only the Apple extensions exist here, so any other requested extension type gives
            // its default value.
            object extension = new LocalAppleExtensions();
            if (extension is T)
                return (T)extension;
            return default(T);
        }
    }

    internal class LocalAppleExtensions : IAppleExtensions
    {
        // Nothing was ever paid, so nothing is restored.
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }
    }
}
