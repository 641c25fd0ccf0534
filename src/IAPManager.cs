using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP: the products by their order in the store, the purchase of
/// one with its success and failure callbacks, and the receipt that the game server verifies
/// before it grants anything.
/// </summary>
public class IAPManager : MonoSingleton<IAPManager>, IStoreListener
{
    public static readonly string ProductIdPrefix = PopupUpdateNews.appBundleId + ".product";
    public const int ProductCount = 85;
    const int SubscriptionOrderBase = 61;

    /// <summary>1 while the player's subscription is active in the store, else 0.</summary>
    public static int subscriptionStatus;

    public IStoreController m_Controller;

    Action<PurchaseEventArgs> onSuccess;
    Action<PurchaseFailureReason> onFailure;

    public override void Awake()
    {
        base.Awake();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < ProductCount; i++)
        {
            builder.AddProduct(ProductIdPrefix + i, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("[IAP] the store did not start: " + error);
    }

    public Product GetProduct(int orderIndex)
    {
        return m_Controller == null ? null : m_Controller.products.WithID(ProductIdPrefix + orderIndex);
    }

    /// <summary>Starts the purchase of the product; false when the product can't be bought now.</summary>
    public bool BuyProduct(int orderIndex, Action<PurchaseEventArgs> success, Action<PurchaseFailureReason> failure)
    {
        Product product = GetProduct(orderIndex);
        if (product == null || !product.availableToPurchase || onSuccess != null)
        {
            return false;
        }
        onSuccess = success;
        onFailure = failure;
        m_Controller.InitiatePurchase(product);
        return true;
    }

    /// <summary>Subscription tiers 1 to 5 are the store's products 62 to 66.</summary>
    public bool BuySubscription(int subscriptionIndex, Action<PurchaseEventArgs> success, Action<PurchaseFailureReason> failure)
    {
        return BuyProduct(SubscriptionOrderBase + subscriptionIndex, success, failure);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Action<PurchaseEventArgs> callback = onSuccess;
        onSuccess = null;
        onFailure = null;
        if (callback != null)
        {
            callback(e);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Action<PurchaseFailureReason> callback = onFailure;
        onSuccess = null;
        onFailure = null;
        if (callback != null)
        {
            callback(reason);
        }
    }

    /// <summary>The store's price text without the spaces some stores put in it.</summary>
    public string GetPrettyLocalizedPriceString(string localizedPriceString)
    {
        return localizedPriceString == null ? string.Empty : localizedPriceString.Replace(" ", string.Empty);
    }

    /// <summary>Copies the store's receipt of the purchase into the request, for the server to verify.</summary>
    public static void ConvertUnityIAPReceiptToDorteriaServerReceiptData(PurchaseEventArgs e, ReqPacketIAPReceipt req)
    {
        Product product = e.purchasedProduct;
        req.product_id = product.definition.id;
        req.transaction_id = product.transactionID;
        req.receipt = product.receipt;
        req.price = (float)product.metadata.localizedPrice;
        req.currency = product.metadata.isoCurrencyCode;
    }

    /// <summary>Reports the purchase to the attribution log.</summary>
    public static void IAPTuneEvent(PurchaseEventArgs e, int itemIndex, string productType)
    {
        Debug.Log("[Tune] purchase " + productType + " item " + itemIndex + " " + e.purchasedProduct.metadata.localizedPrice + " " + e.purchasedProduct.metadata.isoCurrencyCode);
    }
}
