// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: plain stand-in written
// from its callers in src/. The store initializes at once with the configured products and no
// paid purchase. A purchase fails (IStoreListener.OnPurchaseFailed) unless a test has set
// UnityPurchasing.TestPurchasesPaid; then it is handed to IStoreListener.ProcessPurchase with an
// App Store receipt.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable
    }

    public interface IExtensionProvider
    {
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
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return Module;
        }
    }

    /// <summary>Store-specific product ids, each with the stores it applies to.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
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

    public class ConfigurationBuilder
    {
        internal readonly List<string> ProductIds = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            ProductIds.Add(id);
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        /// <summary>The stand-in store has no prices: always empty.</summary>
        public string localizedPriceString { get { return string.Empty; } }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get { return receipt != null; } }

        /// <summary>Unity's receipt JSON (Store, TransactionID, Payload); null until paid.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// For tests only, off by default: when set, purchases succeed as paid. Nothing in the
        /// program or its start sets it.
        /// </summary>
        public static bool TestPurchasesPaid;

        /// <summary>Initializes at once: the listener's OnInitialized runs before this returns.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.ProductIds.ConvertAll(id => new Product(id)).ToArray();
            listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;
            private int _transactions;

            public StoreController(IStoreListener listener, Product[] products)
            {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                var product = Array.Find(products.all, p => p.definition.id == productId);
                if (product == null)
                {
                    _listener.OnPurchaseFailed(new Product(productId), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!TestPurchasesPaid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                _transactions++;
                var paid = new Product(productId);
                paid.receipt = "{\"Store\":\"AppleAppStore\",\"TransactionID\":\"test-" + _transactions
                    + "\",\"Payload\":\"test-receipt-" + productId + "-" + _transactions + "\"}";
                _listener.ProcessPurchase(new PurchaseEventArgs(paid));
            }

            /// <summary>The stand-in keeps no pending purchases, so there is nothing to confirm.</summary>
            public void ConfirmPendingPurchase(Product product)
            {
            }
        }
    }
}
