// Stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it. Billing is not
// rebuilt: the store starts with the products it is given, at prices of its own, and every
// purchase ends in a PurchaseFailureReason (unpaid), unless a test's own call to
// StandInStore.ApproveNextPurchase makes the next one pay.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductMetadata
    {
        public string localizedPriceString;
        public decimal localizedPrice;
        public string isoCurrencyCode = "USD";
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public string receipt;
        public string transactionID;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { productIds.Add(id); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Starts the store with the builder's products and tells the listener.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener hears OnInitialized before Initialize returns and gets null extensions.
            // Unity IAP answers later, after the store replies, and passes a real
            // IExtensionProvider.
            listener.OnInitialized(new StandInStore(listener, builder.productIds), null);
        }
    }

    /// <summary>The store: its own prices for the products it was given; each purchase unpaid unless a test approved it.</summary>
    public class StandInStore : IStoreController
    {
        static bool approveNext;
        readonly ProductCollection collection = new ProductCollection();
        readonly IStoreListener listener;

        public ProductCollection products { get { return collection; } }

        internal StandInStore(IStoreListener listener, List<string> productIds)
        {
            this.listener = listener;
            for (int i = 0; i < productIds.Count; i++)
            {
                // Prices follow the product's place in the list: i = 0 gives $0.99, i = 2 gives
                // $2.99, and i = 10 wraps back to $0.99.
                decimal price = 0.99m + i % 10;
                collection.list.Add(new Product
                {
                    definition = new ProductDefinition { id = productIds[i] },
                    metadata = new ProductMetadata { localizedPrice = price, localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture) },
                });
            }
        }

        /// <summary>For a test only: the next purchase pays.</summary>
        public static void ApproveNextPurchase() { approveNext = true; }

        public void InitiatePurchase(Product product)
        {
            if (approveNext)
            {
                approveNext = false;
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
                // ProcessPurchase runs inside InitiatePurchase and its result is ignored, so a
                // Pending purchase is never delivered again, unlike in Unity IAP.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            Debug.Log("[Store] purchase of " + product.definition.id + " declined: billing is not available here");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
