/*
 * Shows the purchase popup for one seasonal event pack, from setup through purchase to reward.
 * SetData finds the current season event and its package and closes the popup if either is
 * missing. It then calls SetSeasonData, which fills the title, decoration, character, price,
 * reward slots, store order index and analytics tags, and SetItemUI, which styles the second
 * reward slot. The buy button goes through IAPManager. A store success sends a buy request to the
 * server, and WaitNetworkPurchasePackage applies the reply, sends analytics and plays the coin
 * effect before closing and opening the reward popup. Update runs the countdown, and OnEventClose
 * reports an unfinished purchase funnel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

public class PopupCommonSeasonEventPack : Popup 
{
    /// <summary>
    /// Set only by OnPurchaseSuccess; holds the store result used to build the server request and
    /// the analytics calls that follow it.
    /// </summary>
    private PurchaseEventArgs purchaseEvent = null;
    /// <summary>
    /// UTC end of the current season event, read by Update every frame; it keeps its default until
    /// SetSeasonData runs.
    /// </summary>
    private DateTime endDateTime;
    /// <summary>
    /// Starts at the enum default and becomes Purchased only after the server confirms the buy;
    /// OnEventClose reads it to decide whether to report the funnel step.
    /// </summary>
    private AppEventManager.PurchaseReachedStep purchaseReachedStep;

    #region inspector
    [SerializeField]
    private Text textTitle;
    [SerializeField]
    private Text textRatedPrice;
    [SerializeField]
    private Text discontRateText;
    [SerializeField]
    private Text TextRemainTime;

    [SerializeField]
    private GameObject decoSaintPatrick;
    [SerializeField]
    private GameObject decoEasterSunday;
    [SerializeField]
    private GameObject decoFamilyDay;
    [SerializeField]
    private GameObject decoSummerFestival;
    [SerializeField]
    private GameObject decoHalloween;

    [SerializeField]
    private Image characterSaintPatrick;
    [SerializeField]
    private Image characterEasterSunday;
    [SerializeField]
    private Image characterFamilyDay;
    [SerializeField]
    private Image characterSummerFestival;
    [SerializeField]
    private Image characterHalloween;

    [SerializeField]
    private Sprite sprSaintPatrickBoy;
    [SerializeField]
    private Sprite sprEasterSundayBoy;
    [SerializeField]
    private Sprite sprFamilyDayBoy;
    [SerializeField]
    private Sprite sprSummerFestivalBoy;
    [SerializeField]
    private Sprite sprHalloweenBoy;

    [SerializeField]
    private Sprite sprSaintPatrickGirl;
    [SerializeField]
    private Sprite sprEasterSundayGirl;
    [SerializeField]
    private Sprite sprFamilyDayGirl;
    [SerializeField]
    private Sprite sprSummerFestivalGirl;
    [SerializeField]
    private Sprite sprHalloweenGirl;

    /// <summary>
    /// The three arrays are indexed together by reward slot: slot i uses spriteRewards[i] and
    /// textRewardCount[i], and the parent of each reward image is the object hidden or scaled for
    /// that slot.
    /// </summary>
    [SerializeField]
    private Image[] spriteBgs = new Image[4];
    [SerializeField]
    private Image[] spriteRewards = new Image[4];
    [SerializeField]
    private Text[] textRewardCount = new Text[4];

    /// <summary>
    /// Filled from the server's buy reply in WaitNetworkPurchasePackage and handed to the reward
    /// popup in AfterShowEffect; it is null until a purchase reply arrives.
    /// </summary>
    private RewardItemData[] rewardItemData;
    #endregion

    /// <summary>
    /// Store product index passed to IAPManager; SetSeasonData derives it from packageIndex and
    /// leaves it at -1 when the package is not one of the mapped keys.
    /// </summary>
    private int orderIndex = -1;
    /// <summary>
    /// Package key into m_dicTablePackage, chosen by SetData from the event's sale info;
    /// GetPriceDollar reads it again for analytics.
    /// </summary>
    private int packageIndex = -1;

    PacketDataSpecPackage packageData = new PacketDataSpecPackage();

    /// <summary>
    /// These three analytics tags start as the Saint Patrick's sales pack, and SetSeasonData
    /// overwrites them per event and sale type, so an event index outside the handled cases keeps
    /// these defaults.
    /// </summary>
    AppEventManager.ItemEarnedBy itemEarnedBy = AppEventManager.ItemEarnedBy.Saint_Patricks_Day_Pack;
    AppEventManager.PurchaseTypeOfPopup purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Saint_Patricks_Day_Pack;
    AppEventManager.CoinPurchasedProductType coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Saint_Patricks_Day_Pack;

    /// <summary>
    /// Entry point after the popup opens: saleInfoType 1 picks the event's sale_info_1 package and
    /// 2 picks sale_info_2. Any other value leaves packageIndex unchanged, normally -1, which fails
    /// the table lookup below and closes the popup.
    /// </summary>
    public void SetData(int saleInfoType = 1)
    {
        int currentSeasonEventDateIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();

        // -1 means no season event is current, so the popup closes itself before any table lookup.
        if (currentSeasonEventDateIndex == -1)
        {
            base.OnEventClose();
            return;
        }

        // A null sale info entry also leaves packageIndex unset and ends at the close below.
        if (saleInfoType == 1 && MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[currentSeasonEventDateIndex].event_info.sale_info_1 != null)
            packageIndex = MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[currentSeasonEventDateIndex].event_info.sale_info_1.sp_idx;
        if (saleInfoType == 2 && MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[currentSeasonEventDateIndex].event_info.sale_info_2 != null)
            packageIndex = MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[currentSeasonEventDateIndex].event_info.sale_info_2.sp_idx;

        if (!MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
        {
            base.OnEventClose();
            return;
        }

        // Clears the coin category in the shared analytics box, so a purchase from this popup does
        // not carry a category left there by an earlier flow.
        AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Null;

        // SetSeasonData must run before a buy, since it fills packageData and orderIndex, which
        // the purchase path uses.
        SetSeasonData(currentSeasonEventDateIndex, packageIndex, saleInfoType);
        SetItemUI(saleInfoType);
    }

    /// <summary>
    /// Fills the view and the analytics fields from the server tables. Event indices 5 to 9 each
    /// pick a title key, a character sprite and a decoration. saleInfoType 1 is the coupon pack
    /// with the boy sprite, and 2 is the sales pack with the girl sprite. An event index outside 5
    /// to 9 changes none of these.
    /// </summary>
    public void SetSeasonData(int eventIndex, int packageIndex, int saleInfoType)
    {
        packageData = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex];

        // end_time is a Unix timestamp; Update compares the converted value with DateTime.UtcNow.
        endDateTime = Utils.UnixTimeStampToDateTime(MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[eventIndex].event_info.end_time);

        switch (eventIndex)
        {
            case 5:
                if(saleInfoType == 1)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "SaintPatrick_Coupon_Pack");
                else if(saleInfoType == 2)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "SaintPatrick_Sales_Pack");

                if(saleInfoType == 1)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Saint_Patricks_Day_Coupon_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Saint_Patricks_Day_Coupon_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Saint_Patricks_Day_Coupon_Pack;
                    characterSaintPatrick.sprite = sprSaintPatrickBoy;
                }
                else if(saleInfoType == 2)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Saint_Patricks_Day_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Saint_Patricks_Day_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Saint_Patricks_Day_Pack;
                    characterSaintPatrick.sprite = sprSaintPatrickGirl;
                }

                SetDeco(ServerSeasonEventType.SaintPatrick);
                break;

            case 6:
                if (saleInfoType == 1)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "EasterSunday_Coupon_Pack");
                else if (saleInfoType == 2)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "EasterSunday_Sales_Pack");

                if (saleInfoType == 1)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Easter_Sunday_Coupon_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Easter_Sunday_Coupon_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Easter_Sunday_Coupon_Pack;
                    characterEasterSunday.sprite = sprEasterSundayBoy;
                }
                else if (saleInfoType == 2)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Easter_Sunday_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Easter_Sunday_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Easter_Sunday_Pack;
                    characterEasterSunday.sprite = sprEasterSundayGirl;
                }

                SetDeco(ServerSeasonEventType.EasterSunday);
                break;

            case 7:
                if (saleInfoType == 1)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "FamilyDay_Coupon_Pack");
                else if (saleInfoType == 2)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "FamilyDay_Sales_Pack");
                
                if (saleInfoType == 1)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Family_Day_Coupon_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Family_Day_Coupon_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Family_Day_Coupon_Pack;
                    characterFamilyDay.sprite = sprFamilyDayBoy;
                }
                else if (saleInfoType == 2)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Family_Day_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Family_Day_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Family_Day_Pack;
                    characterFamilyDay.sprite = sprFamilyDayGirl;
                }
                
                SetDeco(ServerSeasonEventType.FamilyDay);
                break;

            case 8:

                if (saleInfoType == 1)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "SummerFestival_Coupon_Pack");
                else if (saleInfoType == 2)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "SummerFestival_Sales_Pack");

                if (saleInfoType == 1)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Summer_Festival_Coupon_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Summer_Festival_Coupon_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Summer_Festival_Coupon_Pack;
                    characterSummerFestival.sprite = sprSummerFestivalBoy;
                }
                else if (saleInfoType == 2)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Summer_Festival_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Summer_Festival_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Summer_Festival_Pack;
                    characterSummerFestival.sprite = sprSummerFestivalGirl;
                }

                SetDeco(ServerSeasonEventType.SummerFestival);
                break;

            case 9:

                if (saleInfoType == 1)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "Halloween_Coupon_Pack");
                else if (saleInfoType == 2)
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, "Halloween_Sales_Pack");

                if (saleInfoType == 1)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Haloween_Coupon_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Haloween_Coupon_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Haloween_Coupon_Pack;
                    characterHalloween.sprite = sprHalloweenBoy;
                    // Only the Halloween branch resizes the character image to the new sprite's
                    // native size.
                    characterHalloween.SetNativeSize();
                }
                else if (saleInfoType == 2)
                {
                    itemEarnedBy = AppEventManager.ItemEarnedBy.Haloween_Pack;
                    purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Haloween_Pack;
                    coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Haloween_Pack;
                    characterHalloween.sprite = sprHalloweenGirl;
                    characterHalloween.SetNativeSize();
                }

                SetDeco(ServerSeasonEventType.Halloween);
                break;
        }

        // Maps package keys to store order indices by adding 14; for example, package 61 gives
        // order 75. Keys outside 59 to 70 keep the previous orderIndex.
        switch (packageIndex)
        {
            case 59: 
                orderIndex = 73;
                break;
            case 60:
                orderIndex = 74;
                break;
            case 61:
                orderIndex = 75;
                break;
            case 62:
                orderIndex = 76;
                break;
            case 63:
                orderIndex = 77;
                break;
            case 64:
                orderIndex = 78;
                break;
            case 65:
                orderIndex = 79;
                break;
            case 66:
                orderIndex = 80;
                break;
            case 67:
                orderIndex = 81;
                break;
            case 68:
                orderIndex = 82;
                break;
            case 69:
                orderIndex = 83;
                break;
            case 70:
                orderIndex = 84;
                break;
        }

        // The table price is only a fallback text; it is replaced by the store's localized price
        // string when the store knows the product.
        textRatedPrice.text = "US $ " + packageData.price;
        discontRateText.text = packageData.rate + "% off";

        Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);
        if (product != null)
        {
            textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
        }

        PacketDataSepcPackageItemList[] packageItem = packageData.list;

        // Slots past the package's item count are hidden by disabling the slot's parent, and items
        // past the slot count are not shown. For example, a 3-item package on 4 slots hides slot 3
        // only.
        for (int i = 0; i < spriteRewards.Length; ++i)
        {
            if (i >= packageItem.Length)
            {
                spriteRewards[i].transform.parent.gameObject.SetActive(false);
                continue;
            }

            textRewardCount[i].text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)packageItem[i].r_idx, packageItem[i].r_cnt, false);

            // An item with reward index 22 takes its icon from UIManager's season coupon sprite
            // set, indexed by event (event 5 gives entry 0, event 9 gives entry 4). When the set
            // is too short, the check leaves the slot's existing sprite.
            if (packageItem[i].r_idx == 22)
            {
                if (eventIndex >= 5 && eventIndex <= 9)
                {
                    int couponIndex = eventIndex - 5;
                    if (couponIndex < MonoSingleton<UIManager>.Instance.sprRewardCommonSeasonEventCouponSet.Length && couponIndex >= 0)
                        spriteRewards[i].sprite = MonoSingleton<UIManager>.Instance.sprRewardCommonSeasonEventCouponSet[couponIndex];
                }
            }
            else
                spriteRewards[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(packageItem[i]);

            // Resizes each shown slot image to match its new sprite.
            spriteRewards[i].SetNativeSize();
        }
    }

    /// <summary>
    /// Turns all five decorations off first, so only the one for eventType stays visible even when
    /// the popup was set up earlier for another event.
    /// </summary>
    private void SetDeco(ServerSeasonEventType eventType)
    {
        decoSaintPatrick.SetActive(false);
        decoEasterSunday.SetActive(false);
        decoFamilyDay.SetActive(false);
        decoSummerFestival.SetActive(false);
        decoHalloween.SetActive(false);

        switch (eventType)
        {
            case ServerSeasonEventType.SaintPatrick:
                decoSaintPatrick.SetActive(true);
                break;
            case ServerSeasonEventType.EasterSunday:
                decoEasterSunday.SetActive(true);
                break;
            case ServerSeasonEventType.FamilyDay:
                decoFamilyDay.SetActive(true);
                break;
            case ServerSeasonEventType.SummerFestival:
                decoSummerFestival.SetActive(true);
                break;
            case ServerSeasonEventType.Halloween:
                decoHalloween.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The loading overlay is shown only when IAPManager accepts the buy request; the failure
    /// callback or the server reply handler hides it later.
    /// </summary>
    public void OnPressButtonBuy()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        
        if (MonoSingleton<IAPManager>.Instance.BuyProduct(orderIndex, OnPurchaseSuccess, OnPurchaseFailed))
            MonoSingleton<UIManager>.Instance.ShowLoading();
        else
            MonoSingleton<UIManager>.Instance.HideLoading();
    }

    /// <summary>
    /// Store success callback: it turns the receipt into a buy-package request tagged with the
    /// package key and the current event index, sends it, and reports the purchase to analytics.
    /// Coins and rewards are granted only in WaitNetworkPurchasePackage, once the server replies.
    /// </summary>
    public void OnPurchaseSuccess(PurchaseEventArgs e = null)
    {
        purchaseEvent = e;

        ReqPacketControlBuyPackage res = new ReqPacketControlBuyPackage();

        // Copies the receipt data from the store event into the request before the package and
        // event fields are set.
        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, res);

        res.lid = packageData.sp_idx;
        res.event_type = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();

        NetRequestControl.RequestBuyPackage(res, WaitNetworkPurchasePackage);

        IAPManager.IAPTuneEvent(purchaseEvent, packageData.sp_idx, "SeasonEventPack");

        MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase((float)purchaseEvent.purchasedProduct.metadata.localizedPrice, purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);
    }

    /// <summary>
    /// A user cancel only hides the loading overlay; any other reason also opens the
    /// purchase-failed popup.
    /// </summary>
    public void OnPurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (reason == PurchaseFailureReason.UserCancelled)
            return;
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed);
    }

    /// <summary>
    /// Server reply handler. A null or error reply, or one missing the buy block, player info or
    /// cohort sale data, shows an error popup and grants nothing.
    /// </summary>
    public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (res == null || res.IsError() || res.m_BUY_PACKAGE == null || res.m_BUY_PACKAGE.myinfo == null || res.m_BUY_PACKAGE.cs == null)
        {
            MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonInfo, "Error", "Purchase error");
            return;
        }

        // Coins gained are the difference across SetCoin; for example, 1,000 before and 1,500 in
        // the reply give getCoin 500.
        int beforeCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;

        MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);

        int getCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeCoin;

        PacketDataEvent SeasonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
        // The reply's coupon count goes to both the player data and the cached current event data,
        // keeping the two equal.
        MonoSingleton<PlayerDataManager>.Instance.Coupon = SeasonEventData.event_info.user_coupon = res.m_BUY_PACKAGE.user_coupon;

        MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;

        // 보상 처리
        if (res.m_BUY_PACKAGE.item != null && res.m_BUY_PACKAGE.item.Length > 0)
        {
            // Each reward in the reply is recorded for the reward popup and granted at once,
            // tagged with this pack's itemEarnedBy.
            rewardItemData = new RewardItemData[res.m_BUY_PACKAGE.item.Length];

            for (int i = 0; i < rewardItemData.Length; ++i)
            {
                rewardItemData[i] = new RewardItemData();

                rewardItemData[i].item_index = (ServerItemIndex)res.m_BUY_PACKAGE.item[i].r_idx;
                rewardItemData[i].value = res.m_BUY_PACKAGE.item[i].r_cnt;

                MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(rewardItemData[i].item_index, rewardItemData[i].value, itemEarnedBy, -1);
            }
        }

        // AppEvent
        int level = (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : -1;
        // The product type is put in the shared analytics box before the purchase events below are
        // sent.
        AppEventManager.m_TempBox.coinProductType = coinPurchaseProductType;
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(level, beforeCoin, getCoin, 0, GetPriceDollar());
        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(level, beforeCoin, getCoin, 0, GetPriceDollar());
        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(level, beforeCoin, getCoin, MonoSingleton<PlayerDataManager>.Instance.Coin, itemEarnedBy);
        // Elapsed seconds are measured from the funnel step time in the shared analytics box,
        // whereas SendAppEventPurchaseFunnel measures from this popup's open time.
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(purchaseTypeForEvent, beforeCoin, 0, GetPriceDollar(), (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
        // The stored reply already counts this purchase, so a pay count of 1 marks the first one,
        // as in the cohort sale check below.
        if (MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 1)
            MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(level, beforeCoin, getCoin, 0, GetPriceDollar(), orderIndex);

        // Marking the step Purchased here stops OnEventClose, reached later through
        // AfterShowEffect, from sending a second funnel event.
        purchaseReachedStep = AppEventManager.PurchaseReachedStep.Purchased;
        SendAppEventPurchaseFunnel(beforeCoin, AppEventManager.PurchaseReachedStep.Purchased);

        // Cohort sale info from the reply is stored only when this is the first purchase.
        if (res.m_BUY_PACKAGE.myinfo.pay_cnt == 1)
        {
            MonoSingleton<ContentsEventManager>.Instance.SetCohortSaleInfo(res.m_BUY_PACKAGE.cs);
        }

        // Closing the popup and opening the reward popup wait for the coin effect's callback.
        ShowCoinEffect(getCoin);
    }

    /// <summary>
    /// Refreshes the countdown each frame; after the end time passes, the text stops updating and
    /// keeps its last value.
    /// </summary>
    private void Update()
    {
        TimeSpan timespan = endDateTime - DateTime.UtcNow;

        if (timespan.TotalSeconds > 0)
        {
            TextRemainTime.text = Utils.GetTimeFormat((int)timespan.TotalSeconds);
        }
    }

    /// <summary>
    /// Highlights the second reward slot for the coupon pack: type 1 scales its parent to 1.3 and
    /// shows its background, while any other type resets the scale to 1 and hides it. With fewer
    /// than two slots, nothing changes.
    /// </summary>
    private void SetItemUI(int saleInfoType)
    {
        if (spriteRewards.Length < 2)
            return;

        Transform transSpriteRewordParent = spriteRewards[1].transform.parent;

        if (saleInfoType == 1)
        {
            transSpriteRewordParent.localScale = Vector3.one * 1.3f;
            spriteBgs[1].gameObject.SetActive(true);
        }
        else
        {
            transSpriteRewordParent.localScale = Vector3.one * 1.0f;
            spriteBgs[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the coin effect from the first reward slot and runs AfterShowEffect when it finishes;
    /// otherwise AfterShowEffect runs directly.
    /// </summary>
    private void ShowCoinEffect(int getCoin)
    {
        if (spriteRewards.Length > 0 || getCoin > 0)
        {
            MonoSingleton<UIManager>.Instance.ShowGetCoinEffect(spriteRewards[0].transform, Vector2.zero, AfterShowEffect, getCoin);
        }
        else
            AfterShowEffect();
    }

    /// <summary>
    /// Closes this popup first, then opens the reward popup with the items the server granted, if
    /// there are any.
    /// </summary>
    private void AfterShowEffect()
    {
        OnEventClose();

        if (rewardItemData != null && rewardItemData.Length > 0)
        {
            PopupRewardItems popupRewardCommon = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
            if (popupRewardCommon)
                popupRewardCommon.SetData(rewardItemData);
        }
    }

    /// <summary>
    /// Returns the package table price, the same value SetSeasonData shows after "US $"; it is 0
    /// when packageIndex is not in the table.
    /// </summary>
    private float GetPriceDollar()
    {
        float price = 0.0f;

        if (MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
            price = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex].price;

        return price;
    }

    /// <summary>
    /// Sends the conversion-rate event for the given funnel step, timed in whole seconds from
    /// PopupOpenDateTime.
    /// </summary>
    private void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step)
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConversionRate(
                purchaseTypeForEvent,
                step,
                beforeCoin,
                0,
                GetPriceDollar(),
                (int)(DateTime.Now - PopupOpenDateTime).TotalSeconds
            );
    }

    /// <summary>
    /// Closes through the base popup, then reports the reached funnel step with the current coin
    /// count, unless the purchase completed and that event was already sent.
    /// </summary>
    public override void OnEventClose()
    {
        base.OnEventClose();
        
        if( purchaseReachedStep != AppEventManager.PurchaseReachedStep.Purchased )
            SendAppEventPurchaseFunnel(MonoSingleton<PlayerDataManager>.Instance.Coin, purchaseReachedStep);
    }
}
