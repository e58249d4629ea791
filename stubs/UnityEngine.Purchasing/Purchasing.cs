// Stands in for Unity IAP (UnityEngine.Purchasing): the catalogue the game configures, the store
// controller and its products. The store answers unpaid: initialization succeeds with the configured
// products, and a purchase answers the listener's OnPurchaseFailed (UserCancelled), unless a test has
// called StandInStore.payNextPurchase, in which case that purchase goes to ProcessPurchase with the
// test's receipt. Prices are those the editor's store shows for every product ("$0.01", USD).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

    /// <summary>
    /// Only the reason this stub reports; Unity IAP defines more failure reasons.
    /// </summary>
    public enum PurchaseFailureReason
    {
        UserCancelled
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreConfiguration
    {
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    /// <summary>A product's ids per store name, filled by a collection initializer.</summary>
    public sealed class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                _ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ConfigurationBuilder
    {
        private sealed class AppleConfiguration : IAppleConfiguration
        {
        }

        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, unlike Unity IAP, where they decide which stores the
        /// configuration serves.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The store ids are dropped, unlike Unity IAP, which keeps them to name the product in
        /// each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return new AppleConfiguration() is T t ? t : default(T);
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once, before returning, with OnInitialized or, with no products,
        /// OnInitializeFailed; Unity IAP answers later, once the store has replied.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new StandInStore.Controller(listener, builder.products.Select(d => new Product(d)));
            listener.OnInitialized(controller, controller);
        }
    }

    public sealed class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public sealed class ProductMetadata
    {
        public readonly string localizedPriceString;
        public readonly decimal localizedPrice;
        public readonly string isoCurrencyCode;

        internal ProductMetadata(string localizedPriceString, decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }
    }

    public sealed class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata = new ProductMetadata("$0.01", 0.01m, "USD");

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        /// <summary>
        /// Always true here; in Unity IAP it follows what the store reported for the product.
        /// </summary>
        public bool availableToPurchase
        {
            get { return true; }
        }

        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public sealed class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _products = products.ToList();
        }

        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
