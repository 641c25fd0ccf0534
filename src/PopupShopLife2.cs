/*
 * Shop popup that sells lives two ways: with coins, for a shop item matching the missing life
 * count, or with real money, for package 2 through the IAP store. Start closes the popup at once
 * when the package table lacks that key. Otherwise SetPopup fills the texts and sets the item and
 * product index that both buttons rely on. The coin path goes to the server and then plays a life
 * effect. The cash path goes store, then server receipt request, then rewards and analytics.
 * purchaseReachedStep records how far the funnel got; closing reports it unless a purchase
 * completed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;

public class PopupShopLife2 : Popup
{
    public GameObject ObjIdleLife;
    public GameObject ObjEffLife;

    public Text textNeedNumOfCoin;
    public Text[] textNeedNumOfLife;

    /// <summary>
    /// Shop item matched to the life shortfall by SetPopup. If none matches it stays null, and the
    /// coin button then does nothing whenever coins are not short.
    /// </summary>
    PacketDataSpecItemData currentBuySpecItemData = null;
    /// <summary>
    /// Stays 0 when no item matches, so the coin-shortfall check passes unless coins are negative.
    /// </summary>
    int needNumOfCoin = 0;
    int needNumOfLife = 0;

    public Text RewardCoinCount;
    public Text RewardLifeTime;
    public Text PackageCost;

    /// <summary>
    /// Furthest funnel step reached. OnEventClose reports it unless it is Purchased.
    /// </summary>
    private AppEventManager.PurchaseReachedStep purchaseReachedStep;

    private PurchaseEventArgs purchaseEvent;
    /// <summary>
    /// Store product index; -1 until SetPopup sets it.
    /// </summary>
    private int orderIndex = -1;
    private PacketDataSpecPackage packageData = new PacketDataSpecPackage();
    /// <summary>
    /// Key of this popup's package in the server package table, shared by Start, SetPopup and
    /// GetPriceDollar.
    /// </summary>
    private readonly int packageIndex = 2;


    /// <summary>
    /// Sends the given step with the table price and the whole seconds elapsed since
    /// PopupOpenDateTime.
    /// </summary>
    public void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step)
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConversionRate(AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Pack, step, beforeCoin, 0, GetPriceDollar(), (int) (System.DateTime.Now - PopupOpenDateTime).TotalSeconds);
    }

    public void SetPopup()
    {
        // Resets the shared coin category; the coin button sets it to Life only when coins fall
        // short.
        AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Null;

        ObjIdleLife.SetActive(true);
        ObjEffLife.SetActive(false);

        UIManager.Instance.SetCoinCurrencyMenuLayer(true);

        orderIndex = 12;
        packageData = ServerDataTable.Instance.GetPackageData(packageIndex);
        // Without the package Start closes the popup, so nothing is read here.
        if (packageData == null)
            return;

        // Entry 0 is read as coins and entry 1 as life time in seconds, shown in whole minutes:
        // 3600 gives 60 mins and 3599 gives 59. With fewer than two entries, fixed texts are
        // shown.
        if (packageData.list.Length >= 2)
        {
            RewardCoinCount.text = packageData.list[0].r_cnt.ToString();
            RewardLifeTime.text = packageData.list[1].r_cnt / 60 + " mins";
        }
        else
        {
            RewardCoinCount.text = "50";
            RewardLifeTime.text = "60 mins";
        }
        
        // The table price is shown first and replaced by the store's localized price when the
        // product is known.
        PackageCost.text = "US $ " + packageData.price;

        Product product = IAPManager.Instance.GetProduct(orderIndex);
        if (product != null)
        {
            PackageCost.text = IAPManager.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
        }

        // Missing lives: max 5 with 2 left gives 3, and only an item whose normal_cnt is 3 is
        // offered.
        needNumOfLife = PlayerDataManager.Instance.MaxLifeCount - PlayerDataManager.Instance.LifeCount;
        // Scans every shop item; when several match, the last one enumerated wins. When none
        // match, the coin texts and fields keep their earlier values.
        foreach (PacketDataSpecItemData data in ServerDataTable.Instance.m_dicTableItemShop.Values)
        {
            // 획득타입이 라이프고, 사용가능한 아이템 중 누락된 라이프 개수에 맞는 아이템 정보와 값을 저장시켜놓음.
            if (data.item_type == 1 && data.use == 1 && needNumOfLife == data.normal_cnt)
            {                
                // Every life label gets the same item name.
                for (int i = 0; i < textNeedNumOfLife.Length; i++)
                {
                    textNeedNumOfLife[i].text = data.item_name;
                }
                needNumOfCoin = data.normal_price;
                textNeedNumOfCoin.text = data.normal_price.ToString();

                currentBuySpecItemData = data;
            }
        }
    }

    public override void Start()
    {
        // Checked before base.Start, so a popup without the package closes without sending the
        // popup-shown funnel event.
        if (!ServerDataTable.Instance.m_dicTablePackage.ContainsKey(packageIndex))
        {
            base.OnEventClose();
            return;
        }

        base.Start();

        // Starting step for the funnel; later handlers move it forward.
        purchaseReachedStep = AppEventManager.PurchaseReachedStep.PopupOpened;

        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelPopupShown(AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Pack);
    }

    /// <summary>
    /// Life 구매 with Coin
    /// </summary>
    public void OnPressButtonPurchaseByCoin()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);

        // No buy request is sent while the network is unreachable.
        if (IRVManager.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable)
        {
            PopupManager.Instance.Open(PopupType.PopupConnectionLost);
            return;
        }

        // On a coin shortfall the coin shop opens instead. The category and source are first
        // written to the shared box for its events.
        if ((PlayerDataManager.Instance.Coin - needNumOfCoin) < 0)
        {
            AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Life;
            AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.Coin_Store_Automatic_Popup;

            PopupManager.Instance.OpenPopupShopCoin();
        }
        else
        {
            if (currentBuySpecItemData != null)
            {
                ReqPacketBuyItem reqPacket = new ReqPacketBuyItem();
                // The request's gid carries the current level number.
                reqPacket.gid = PlayerDataManager.Instance.CurrentLevelNo;
                reqPacket.target_id = currentBuySpecItemData.iid;
                reqPacket.target_type = currentBuySpecItemData.item_type;

                UIManager.Instance.ShowLoading();
                // Loading stays up until WaitNetworkBuyItemByCoin hides it on either branch.
                NetRequestBuyItem.Request(reqPacket, WaitNetworkBuyItemByCoin);
            }
        }
    }

    /// <summary>
    /// Succeeds only when the reply, its exchange data and player info are all present and it is
    /// not an error. Anything else shows the purchase-failed popup.
    /// </summary>
    public void WaitNetworkBuyItemByCoin(ResPacketBuyItem res)
    {
        // 재화및 스페셜아이템 구입 로그 성공.
        if (res != null && currentBuySpecItemData != null && res.m_EXCHANGE_ITEM != null && res.m_EXCHANGE_ITEM.myinfo != null && !res.IsError())
        {
            // Read before SetCoin, so the life-purchase event gets the balance from before the
            // purchase.
            int beforeCoin = PlayerDataManager.Instance.Coin;
            MonoSingleton<AppEventManager>.Instance.SendAppEventCoinConsumed(currentBuySpecItemData.normal_price, -1 , PlayerDataManager.Instance.Coin, res.m_EXCHANGE_ITEM.myinfo.coin, AppEventManager.CoinCategory.Life, string.Format("Life Pack : {0} Lives", needNumOfLife), currentBuySpecItemData.iid);

            // The server's coin total replaces the local one instead of subtracting the price
            // here.
            PlayerDataManager.Instance.SetCoin(res.m_EXCHANGE_ITEM.myinfo.coin);
            PlayerDataManager.Instance.IncreaseLife(needNumOfLife, AppEventManager.ItemEarnedBy.Purchased_with_Coins);

            MonoSingleton<AppEventManager>.Instance.SendAppEventLifePurchased(needNumOfLife, beforeCoin, currentBuySpecItemData.normal_price, PlayerDataManager.Instance.lastPlayedLevel);

            UIManager.TuneLogUsedCoin(currentBuySpecItemData.normal_price);

            // The coroutine runs on UIManager, not on this popup; the null check inside handles
            // the popup being destroyed during the wait.
            UIManager.Instance.StartCoroutine(processEffGetLife());
        }
        else
        {
            PopupManager.Instance.Open(PopupType.PopupInAppPurchaseFailed);
        }

        UIManager.Instance.HideLoading();
    }

    IEnumerator processEffGetLife()
    {
        ObjIdleLife.SetActive(false);
        ObjEffLife.SetActive(true);

        // Waits for the life effect to play before the reward overlay and close.
        yield return new WaitForSeconds(2.167f);

        // Unity reports a destroyed object as null; stop here rather than touch its children.
        if (this == null) yield break;

        UIOverlayEffectManager.Instance.ShowGetRewardEffect(ServerItemIndex.Life, null, 0);

        ObjIdleLife.SetActive(true);
        ObjEffLife.SetActive(false);

        OnEventClose();
    }

    /// <summary>
    /// Life 구매 with Cash
    /// </summary>
    public void OnPressButtonPurchaseByCash()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);

        // Elapsed time counts from the shared funnel timestamp, not from when the popup opened.
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelButtonClicked(AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Pack, 0, GetPriceDollar(), (int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);

        // BuyProduct's result only decides whether loading shows. The store outcome arrives later
        // through OnPurchaseSuccess or OnPurchaseFailed.
        if (IAPManager.Instance.BuyProduct(orderIndex, new System.Action<PurchaseEventArgs> (OnPurchaseSuccess), new System.Action<PurchaseFailureReason>(OnPurchaseFailed)))
        {
            UIManager.Instance.ShowLoading();
        }
        else
        {
            UIManager.Instance.HideLoading();
        }
    }


    /// <summary>
    /// On store success, turns the receipt into a package request for sp_idx and sends it, then
    /// logs tracking and Facebook purchase events. Loading stays up until the server reply.
    /// </summary>
    public void OnPurchaseSuccess(PurchaseEventArgs e = null)
    {
        purchaseEvent = e;

        // Request Data to server
        ReqPacketControlBuyPackage req = new ReqPacketControlBuyPackage();

        // Fills the request's receipt fields from the store event.
        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, req);

        req.lid = packageData.sp_idx;

        NetRequestControl.RequestBuyPackage(req, WaitNetworkPurchasePackage);

        IAPManager.IAPTuneEvent(purchaseEvent, packageData.sp_idx, "UnlimitedLifePack");

        MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase((float)purchaseEvent.purchasedProduct.metadata.localizedPrice, purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);
    }


    /// <summary>
    /// Server reply to the package request. If any required part is missing, it shows an error and
    /// stops. Otherwise it grants the items, takes the coin total from myinfo, sends the purchase
    /// analytics and then replaces myInfo.
    /// </summary>
    public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
    {
        UIManager.Instance.HideLoading();

        if (res == null || res.IsError() || res.m_BUY_PACKAGE == null || res.m_BUY_PACKAGE.myinfo == null || res.m_BUY_PACKAGE.cs == null)
        {
            UIManager.Instance.SetCoinCurrencyMenuLayer(false);
            PopupManager.Instance.OpenCommonPopup(PopupType.PopupCommonInfo, "Error", "Purchase error");
            return;
        }

        // Items are optional; a reply without them still grants coins.
        if (res.m_BUY_PACKAGE.item != null)
        {
            for (int i = 0; i < res.m_BUY_PACKAGE.item.Length; i++)
            {
                PlayerDataManager.Instance.RewardServerItem(res.m_BUY_PACKAGE.item[i], AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);
            }
        }

        // The gain is the difference across SetCoin: 120 before and 170 after gives 50.
        int oldCoinAmount = PlayerDataManager.Instance.Coin;
        PlayerDataManager.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);

        int gainCoinAmount = PlayerDataManager.Instance.Coin - oldCoinAmount;
        // The level id is sent only from the game scene; elsewhere it is -1.
        int gid = SceneControlManager.Instance.CurrentSceneType == SceneType.Game ? MapData.main.gid : -1;

        AppEventManager.m_TempBox.coinProductType = AppEventManager.CoinPurchasedProductType.Unlimited_Life_Pack;

        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(gid, oldCoinAmount, gainCoinAmount, 0, GetPriceDollar());
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(gid, oldCoinAmount, gainCoinAmount, 0, GetPriceDollar());

        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(gid, oldCoinAmount, gainCoinAmount, PlayerDataManager.Instance.Coin, AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);

        // pay_cnt is read from the old myInfo, before it is replaced below, so a first buyer still
        // shows 0 here.
        if (PlayerDataManager.Instance.myInfo.pay_cnt == 0)
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(gid, oldCoinAmount, gainCoinAmount, 0, GetPriceDollar(), orderIndex);
        }

        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Pack, oldCoinAmount, 0, GetPriceDollar(), (int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
        // Setting Purchased stops OnEventClose from sending a second funnel event.
        purchaseReachedStep = AppEventManager.PurchaseReachedStep.Purchased;

        SendAppEventPurchaseFunnel(oldCoinAmount, AppEventManager.PurchaseReachedStep.Purchased);

        // Replaced last, after every event above has read the old values.
        PlayerDataManager.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;
        UIManager.Instance.UpdateCoinShopTag();

        // The coin effect calls OnEventClose when it finishes.
        UIManager.Instance.ShowGetCoinEffect(transform, Vector2.zero, OnEventClose, gainCoinAmount);
    }

    /// <summary>
    /// A user cancel logs the cancel and sets the close report to ClickedPurchaseButton. Any other
    /// reason shows the failure popup.
    /// </summary>
    public void OnPurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
    {
        UIManager.Instance.HideLoading();

        if (reason == PurchaseFailureReason.UserCancelled)
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelCanceled(AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Pack, 0, GetPriceDollar(), (int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
            purchaseReachedStep = AppEventManager.PurchaseReachedStep.ClickedPurchaseButton;
        }
        else
        {
            PopupManager.Instance.Open(PopupType.PopupInAppPurchaseFailed);
        }
    }

    /// <summary>
    /// After the base close, offers the cross-promotion when the free-life flag is false. It then
    /// reports the funnel step unless a purchase completed.
    /// </summary>
    public override void OnEventClose()
    {
        base.OnEventClose();

        if (PlayerDataManager.Instance.CheckedCanGetFreeLife == false)
        {
            PopupCrossPromotion popupCrossPromotion = PopupManager.Instance.Open(PopupType.PopupDorteriaCrossPromotion) as PopupCrossPromotion;
            if (popupCrossPromotion != null)
            {
                popupCrossPromotion.SetPopup(PopupCrossPromotion.CrossPromotionType.FF);
            }
        }

        if (purchaseReachedStep != AppEventManager.PurchaseReachedStep.Purchased)
        {
            SendAppEventPurchaseFunnel(PlayerDataManager.Instance.Coin, purchaseReachedStep);
        }
    }

    /// <summary>
    /// Price from the package table; 0 when the package key is absent.
    /// </summary>
    private float GetPriceDollar()
    {
        float priceDollar = 0;
        if (ServerDataTable.Instance.m_dicTablePackage.ContainsKey(packageIndex))
        {
            priceDollar = ServerDataTable.Instance.m_dicTablePackage[packageIndex].price;
        }
        return priceDollar;
    }

}
