// Stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it. Billing is not
// rebuilt: every purchase ends in a PurchaseFailureReason (unpaid), unless a test's own call to
// StandInStore.ApproveNextPurchase makes the next one pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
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

    /// <summary>The store: it knows the products it was given and answers each purchase, unpaid unless a test approved it.</summary>
    public class StandInStore : IStoreController
    {
        static bool approveNext;
        readonly ProductCollection collection = new ProductCollection();

        public event Action<PurchaseEventArgs> Purchased;
        public event Action<Product, PurchaseFailureReason> PurchaseFailed;

        public ProductCollection products { get { return collection; } }

        public StandInStore(IEnumerable<KeyValuePair<string, decimal>> productPrices)
        {
            foreach (var p in productPrices)
                collection.list.Add(new Product
                {
                    definition = new ProductDefinition { id = p.Key },
                    metadata = new ProductMetadata { localizedPrice = p.Value, localizedPriceString = "$" + p.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) },
                });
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
                Purchased?.Invoke(new PurchaseEventArgs(product));
                return;
            }
            Debug.Log("[Store] purchase of " + product.definition.id + " declined: billing is not available here");
            PurchaseFailed?.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
