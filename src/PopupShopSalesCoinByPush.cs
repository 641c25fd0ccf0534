/*
 * Offers a coin item from the server coin table, showing its base coin amount, the extra coin it
 * adds and the store price, and buys it through IAPManager. SetData must be called after creation
 * to choose the item. Start records the funnel step PopupOpened and swaps the background sound,
 * which OnEventClose restores for the Game or Lobby scene. purchaseReachedStep tracks the purchase
 * through cancel and purchase, and closing the popup sends a funnel event with that step unless it
 * reached Purchased, which is reported when the server confirms. Store products are addressed with
 * the item index minus one.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PopupShopSalesCoinByPush : Popup, IAppEventPurchaseFunnel
{
    public Text TextBaseCoinValue;
    public Text TextAddCoinValue;
    public Text TextPrice;

    private int mItemIndex;
    private AppEventManager.PurchaseReachedStep purchaseReachedStep;
    private PurchaseEventArgs purchaseEvent;

    public PopupShopSalesCoinByPush()
    {
    }

    /// <summary>
    /// Seconds since the popup opened are truncated to whole seconds and sent, with the item's
    /// dollar price and the coin count passed in, in the funnel conversion event.
    /// </summary>
    public void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step)
    {
        int priceDollar = MonoSingleton<ServerDataTable>.Instance.GetCoinPriceDollar(mItemIndex);
        int timeFromPopupOpened = (int)(DateTime.Now - PopupOpenDateTime).TotalSeconds;
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConversionRate(
            AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Expensive_Proposal,
            step, beforeCoin, mItemIndex, priceDollar, timeFromPopupOpened);
    }

    public override void Start()
    {
        base.Start();
        purchaseReachedStep = AppEventManager.PurchaseReachedStep.PopupOpened;
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelPopupShown(
            AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Expensive_Proposal);
        SoundManager.PlayConnection("SecretSale");
    }

    /// <summary>
    /// An item index not in the coin table destroys the popup at once, before any label is filled.
    /// </summary>
    public void SetData(int itemIdx)
    {
        mItemIndex = itemIdx;

        if (!MonoSingleton<ServerDataTable>.Instance.m_dicTableCoin.ContainsKey(itemIdx))
        {
            Destroy(gameObject);
            return;
        }

        PacketDataSpecCoin spec = MonoSingleton<ServerDataTable>.Instance.m_dicTableCoin[itemIdx];
        TextBaseCoinValue.text = spec.coin.ToString();
        TextAddCoinValue.text = spec.secret_sale_add.ToString();

        // The store product index is one less than the coin item index; for example, item 3 uses
        // product 2. When the product exists but is not purchasable, the Button on the price label
        // is disabled; if the store controller or the product is missing, the price text keeps its
        // default.
        if (MonoSingleton<IAPManager>.Instance.m_Controller != null)
        {
            Product product = MonoSingleton<IAPManager>.Instance.GetProduct(itemIdx - 1);
            if (product != null)
            {
                TextPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
                if (!product.availableToPurchase)
                {
                    TextPrice.transform.GetComponent<Button>().interactable = false;
                }
            }
        }

        // The coin currency menu is raised above the popup; the error path of
        // WaitNetworkPurchaseCoin lowers it.
        MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
    }

    /// <summary>
    /// Base close runs before the funnel event, which reports the current coin total and the last
    /// reached step.
    /// </summary>
    public override void OnEventClose()
    {
        if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game)
            SoundManager.PlayConnection("Game");
        else if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
            SoundManager.PlayConnection("Lobby");

        base.OnEventClose();

        if (purchaseReachedStep != AppEventManager.PurchaseReachedStep.Purchased)
            SendAppEventPurchaseFunnel(MonoSingleton<PlayerDataManager>.Instance.Coin, purchaseReachedStep);
    }

    /// <summary>
    /// Only a started purchase shows the loading overlay and sends the button-clicked funnel event,
    /// timed from the funnel step start kept in AppEventManager.m_TempBox; if BuyProduct refuses,
    /// nothing else happens.
    /// </summary>
    public void OnPressPurchaseButton()
    {
        bool success = MonoSingleton<IAPManager>.Instance.BuyProduct(
            mItemIndex - 1, new Action<PurchaseEventArgs>(OnPurchaseSuccess), new Action<PurchaseFailureReason>(OnPurchaseFailed));

        if (success)
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
            int priceDollar = MonoSingleton<ServerDataTable>.Instance.GetCoinPriceDollar(mItemIndex);
            int timeFromFunnelStepStart = (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds;
            MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelButtonClicked(
                AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Expensive_Proposal, mItemIndex, priceDollar, timeFromFunnelStepStart);
        }
    }

    /// <summary>
    /// Called after store approval. The receipt is copied into an IAP purchase request with lid set
    /// to the coin item index and kind set to 1, sent with WaitNetworkPurchaseCoin as its handler,
    /// and then tracked. The loading overlay stays until the reply arrives.
    /// </summary>
    private void OnPurchaseSuccess(PurchaseEventArgs e = null)
    {
        purchaseEvent = e;

        ReqPacketIAPPurchase req = new ReqPacketIAPPurchase();
        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, req);
        req.lid = mItemIndex;
        req.kind = 1;

        NetRequestIAPPurchase.Request(req, new WebCommand<ResPacketIAPPurchase>.NetReqCompleteHandler(WaitNetworkPurchaseCoin));

        IAPManager.IAPTuneEvent(purchaseEvent, mItemIndex, AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Expensive_Proposal.ToString());

        MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase(
            (float)purchaseEvent.purchasedProduct.metadata.localizedPrice, purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);
    }

    /// <summary>
    /// A user cancel sends the canceled funnel event and sets the step to ClickedPurchaseButton, so
    /// closing later reports that step. Other failures open the purchase failed popup and leave the
    /// step unchanged.
    /// </summary>
    private void OnPurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (reason == PurchaseFailureReason.UserCancelled)
        {
            int priceDollar = MonoSingleton<ServerDataTable>.Instance.GetCoinPriceDollar(mItemIndex);
            int timeFromFunnelStepStart = (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds;
            MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelCanceled(
                AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Expensive_Proposal, mItemIndex, priceDollar, timeFromFunnelStepStart);
            purchaseReachedStep = AppEventManager.PurchaseReachedStep.ClickedPurchaseButton;
        }
        else
        {
            PopupManager.Instance.Open(PopupType.PopupInAppPurchaseFailed);
        }
    }

    private void WaitNetworkPurchaseCoin(ResPacketIAPPurchase res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        // Any missing part of the reply lowers the coin menu and shows an error, leaving the popup
        // open and the step unchanged.
        if (res == null || res.IsError() || res.m_BUY_COIN == null || res.m_BUY_COIN.myinfo == null)
        {
            MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
            MonoSingleton<PopupManager>.Instance.OpenCommonPopup(
                PopupType.PopupCommonInfo, "Error", "Purchase error", null, null, null, true, false);
        }
        else
        {
            AppEventManager.m_TempBox.coinProductType = AppEventManager.CoinPurchasedProductType.Push__x__1_More_Expensive_Proposal;
            // Gained coin is the server total minus the local total before the update; for
            // example, 500 and 1700 give 1200. The events below report the item as mItemIndex + 1.
            int beforeGold = MonoSingleton<PlayerDataManager>.Instance.Coin;
            MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_COIN.myinfo.coin);
            int gainedCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeGold;
            int currentGid = (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : -1;
            int priceDollar = MonoSingleton<ServerDataTable>.Instance.GetCoinPriceDollar(mItemIndex);
            MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(
                currentGid, beforeGold, gainedCoin, (mItemIndex + 1), priceDollar);
            MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(
                currentGid, beforeGold, gainedCoin, (mItemIndex + 1), priceDollar);
            MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(
                currentGid, beforeGold, gainedCoin, MonoSingleton<PlayerDataManager>.Instance.Coin,
                AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);

            // pay_cnt is read from myInfo before it is replaced by the server's copy further down,
            // so this check sees the count from before this purchase.
            if (MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 0)
            {
                MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(
                    currentGid, beforeGold, gainedCoin, (mItemIndex + 1), priceDollar, mItemIndex);
            }

            int timeFromFunnelStepStart = (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds;
            MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(
                AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Expensive_Proposal,
                beforeGold, mItemIndex, priceDollar, timeFromFunnelStepStart);
            // Setting Purchased before closing keeps OnEventClose from sending a second funnel
            // event; this one uses the coin total from before the purchase.
            purchaseReachedStep = AppEventManager.PurchaseReachedStep.Purchased;
            SendAppEventPurchaseFunnel(beforeGold, AppEventManager.PurchaseReachedStep.Purchased);
            MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_COIN.myinfo;
            MonoSingleton<UIManager>.Instance.UpdateCoinShopTag();

            // The coin effect starts from the parent of the base coin label and receives
            // OnEventClose as its callback, which closes this popup.
            MonoSingleton<UIManager>.Instance.ShowGetCoinEffect(
                TextBaseCoinValue.transform.parent.transform, new Vector2(-165f, 0f), new Action(OnEventClose), gainedCoin);
        }
    }
}
