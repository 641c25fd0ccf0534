/*
 * Sells an unlimited-life package through Unity IAP and then confirms the purchase with the game
 * server. Start reads the server package index from player data and maps it to an IAP product
 * index and analytics categories, then shows the price and duration. The purchase button asks
 * IAPManager to buy. On success the receipt goes to the server, and the response handler updates
 * coins and player info, sends analytics, grants the items and opens a reward popup. The fields
 * set in Start are reused by every later step, so Start has to run before the button is used.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

// 무제한 생명 구매.
public class PopupShopLifeUnlimited : Popup
{
    public UnityEngine.UI.Text textRatedPrice;      
    public UnityEngine.UI.Text textTime;            

    // 관련 데이터.
    private int packageIndex;                                                                  // 서버로부터 받는 패키지 인덱스.
    /// <summary>
    /// Stays -1 unless SetPackageData recognises the index, so an unknown package passes -1 to both
    /// GetProduct and BuyProduct.
    /// </summary>
    private int packageOrderIndex = -1;                                                      // 유니티 iap 패키지 인덱스.
    private UnityEngine.Purchasing.PurchaseEventArgs purchaseEvent;                            // IAP 이벤트 데이터.

    /// <summary>
    /// These defaults are the starting values for SetPackageData. Its default branch changes only
    /// itemEarnedBy, so an unknown package keeps Unlimited_Life_Pack as the popup type.
    /// </summary>
    AppEventManager.PurchaseTypeOfPopup purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Pack;
    AppEventManager.ItemEarnedBy itemEarnedBy = AppEventManager.ItemEarnedBy.Unlimited_Life_Pack;

    /// <summary>
    /// 시작.
    /// </summary>
    public override void Start()
    {
        base.Start();

        packageIndex = MonoSingleton<PlayerDataManager>.Instance.lifePackIdx;                   // ex) 26, 27, 28, 29
        // This must run before GetProduct below, because it fills packageOrderIndex.
        SetPackageData(packageIndex);

        PacketDataSpecPackage packageData =  MonoSingleton<ServerDataTable>.Instance.GetPackageData(packageIndex);
        if (packageData == null)
        {
            // Returning here leaves both text fields with whatever they held before.
            return;
        }
        // The dollar text is only a fallback and is replaced when the store product is found.
        textRatedPrice.text = "US $ " + packageData.price;                                      // 패키지 가격.

        // IAP 데이터들 - 이것이 없으면 iOS에서 로컬라이즈 된 가격 표시가 불가능해져서 반영하였습니다.
        UnityEngine.Purchasing.Product product = MonoSingleton<IAPManager>.Instance.GetProduct(packageOrderIndex);
        if (product != null)
        {
            textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
        }

        // Reads r_cnt from the first list entry and divides it by 60 using integer division. For
        // example, 3600 shows "60m" and 90 shows "1m".
        textTime.text = (packageData.list[0].r_cnt / 60) + "m"; 
    }

    /// <summary>
    /// 팩키지 번호에 맞는 데이터 셋업.
    /// </summary>
    private void SetPackageData(int packageIndex)
    {
        // Maps 26, 27, 28 and 29 to IAP indices 35, 36, 37 and 38. Each known case also switches
        // the popup type to Unlimited_Life_Package.
        switch (packageIndex)
        {
            case 26:
                purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Package;
                itemEarnedBy = AppEventManager.ItemEarnedBy.Unlimited_Life_Pack;
                packageOrderIndex = 35;
                break;
            case 27:
                itemEarnedBy = AppEventManager.ItemEarnedBy.Unlimited_Life_Pack;
                purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Package;
                packageOrderIndex = 36;
                break;
            case 28:
                itemEarnedBy = AppEventManager.ItemEarnedBy.Unlimited_Life_Pack;
                purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Package;
                packageOrderIndex = 37;
                break;
            case 29:
                itemEarnedBy = AppEventManager.ItemEarnedBy.Unlimited_Life_Pack;
                purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.Unlimited_Life_Package;
                packageOrderIndex = 38;
                break;
            default:
                itemEarnedBy = AppEventManager.ItemEarnedBy.Other_Reward;
                break;
        }
    }

    /// <summary>
    /// 구매 버튼이 눌려졌을 때.
    /// </summary>
    public void OnPressPackagePurchaseButton()
    {
        // When the request starts, the loading overlay stays up until WaitNetworkPurchasePackage
        // or OnPackagePurchaseFailed hides it.
        if (MonoSingleton<IAPManager>.Instance.BuyProduct(packageOrderIndex, OnPackagePurchaseSuccess, OnPackagePurchaseFailed))     // IAP로 구매 요청을 합니다. - 1이 됩니다.
            MonoSingleton<UIManager>.Instance.ShowLoading();
        else
            MonoSingleton<UIManager>.Instance.HideLoading();
    }


    /// <summary>
    /// 팩키지 구매에 성공했을 때. - 2.
    /// </summary>
    public void OnPackagePurchaseSuccess(PurchaseEventArgs e = null)
    {
        // e defaults to null. It is stored in the field and that field is what the conversion
        // reads.
        this.purchaseEvent = e;

        ReqPacketControlBuyPackage reqGetPackage = new ReqPacketControlBuyPackage();
        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, reqGetPackage); // 결제 이벤트를 허용했을 때.

        // The server gets the server package index, not the IAP order index used with the store.
        reqGetPackage.lid = packageIndex;       // 서버 쪽으로 결제해 달라는 요청을 보냅니다. ex) 26, 27, 28, 29

        NetRequestControl.RequestBuyPackage(reqGetPackage, WaitNetworkPurchasePackage);   // 패키지 구매 요청 중.
    }

    /// <summary>
    /// 결제 요청 후 네트워크 응답 대기(결제 요청 서버 응답 처리) - 3.
    /// </summary>
    public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
    {
        // Hiding the overlay first clears it on both the error path and the success path.
        MonoSingleton<UIManager>.Instance.HideLoading();

        // 에러 처리.
        if (res == null || res.IsError() || res.m_BUY_PACKAGE == null || res.m_BUY_PACKAGE.myinfo == null || res.m_BUY_PACKAGE.cs == null)
        {
            // Any missing piece of the response counts as a failure. This popup stays open and
            // nothing is granted.
            MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
            MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonInfo, "Error", "Purchase error");
            return;
        }

        // 차감량 계산.
        int beforePurchaseCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
        MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);
        // This is the coin difference across the server update. For example, 100 before and 150
        // from the server gives 50. It can be zero or negative.
        int purchasedCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - beforePurchaseCoin;

        // 사용자 행동 지표 이벤트.
        int gameId = MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game ? MapData.main.gid : -1;
        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(gameId, beforePurchaseCoin, purchasedCoin, 0, GetPackagePriceDollar());
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(gameId, beforePurchaseCoin, purchasedCoin, 0, GetPackagePriceDollar());
        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(gameId, beforePurchaseCoin, purchasedCoin, MonoSingleton<PlayerDataManager>.Instance.Coin, itemEarnedBy);
        // This reads pay_cnt from the old player info, so it has to stay before myInfo is replaced
        // below. 0 means this is the first purchase.
        if (MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 0)
            MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(gameId, beforePurchaseCoin, purchasedCoin, 0, GetPackagePriceDollar(), packageOrderIndex);
        // Whole seconds between the stored funnel start time and now.
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(purchaseTypeOfPopup, beforePurchaseCoin, 0, GetPackagePriceDollar(), (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);

        MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;         // 플레이어 정보.

        // 추첨이벤트 데이터.
        if (res.m_BUY_PACKAGE.myinfo.pay_cnt == 1)  // 결제횟수
            MonoSingleton<ContentsEventManager>.Instance.SetCohortSaleInfo(res.m_BUY_PACKAGE.cs);

        // 아이템 리스트 - 실제로 서버로부터 받아오는 구매를 한 상품 아이템.
        RewardItemData[] buyPackageItems = new RewardItemData[res.m_BUY_PACKAGE.item.Length];
        // Each server item is converted and granted right away. The same array is then passed to
        // the reward popup.
        for (int i = 0; i < buyPackageItems.Length; i++)                                                                            // 지불한 아이템들 개수만큼.
        {
            buyPackageItems[i] = new RewardItemData();
            buyPackageItems[i].item_index = (ServerItemIndex)res.m_BUY_PACKAGE.item[i].r_idx;
            buyPackageItems[i].value = res.m_BUY_PACKAGE.item[i].r_cnt;

            MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(buyPackageItems[i].item_index, buyPackageItems[i].value,
            AppEventManager.ItemEarnedBy.Unlimited_Life_Pack, -1);
        }
        // Closes through the base class, which skips the delayed life popup that OnEventClose
        // would open.
        OnEnventCloseOnly();   // 화면 닫기.

        // The popup opens only when the server returned items. If the result is not a
        // PopupRewardItems, SetData is skipped.
        if (buyPackageItems.Length > 0)
        {
            PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
            if (popup)
                popup.SetData(buyPackageItems); //팝업에 리워드 전달.
        }
    }

    /// <summary>
    /// 구매에 실패했을 때.
    /// </summary>
    public void OnPackagePurchaseFailed(UnityEngine.Purchasing.PurchaseFailureReason reason = UnityEngine.Purchasing.PurchaseFailureReason.Unknown)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        // A user cancel only removes the overlay. Every other reason shows the failure popup.
        if (reason != UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed); // InApp 실패 팝업 띄우기.
        }
    }

    #region Overridings...
    /// <summary>
    /// 구매한 패키지의 달러 구매 가격.
    /// </summary>
    private float GetPackagePriceDollar()
    {
        // Looked up again on each call. A missing package gives 0, so analytics then report a
        // price of 0.
        PacketDataSpecPackage packageData = MonoSingleton<ServerDataTable>.Instance.GetPackageData(packageIndex);
        if (packageData == null)
            return 0;

        return packageData.price;
    }

    /// <summary>
    /// 이바트만 처리할 때.
    /// </summary>
    public void OnEnventCloseOnly()
    {
        // Used after a successful purchase, so the reward popup is not followed by the life popup.
        base.OnEventClose();
    }

    /// <summary>
    /// 이벤트가 닫힐 때.
    /// </summary>
    public override void OnEventClose()
    {
        base.OnEventClose();
        // A normal close reopens the life popup afterwards through UIManager.
        MonoSingleton<UIManager>.Instance.DelayOpenLifePopup(); // 과금이 종료된 직후 무제한 생명 팝업 보여주기.
    }
    #endregion
}
