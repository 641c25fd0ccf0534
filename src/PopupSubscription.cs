/*
 * Shows a weekly membership offer, or, for a player who is already subscribed, a claim screen for
 * the membership reward. SetPopup reads the chosen tier from PlayerDataManager, maps it to a store
 * order index and a display name, switches between the buy and claim controls, and fills the price
 * and reward slots. Buying goes through IAPManager: on store success the receipt is sent to the
 * server, and the reply credits coins and items. Both the buy reply and the claim reply call
 * ShowEffect, whose callback closes the popup and lists any granted items, which are passed
 * through the rewardItemData field.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PopupSubscription : Popup
{
    public Text TextTitle;
    public Text textRatedPrice;
    public Text discontRateText;
    public Text subscriptionDescText;

    public GameObject discountArrow;
    public GameObject claimButton;
    public GameObject buyButton;
    
    public GameObject ItemsParent1;
    public GameObject ItemsParent2;
    public GameObject ObjectReward1;
    public GameObject ObjectReward2;
    public GameObject ribbon;
    public GameObject policy;
    public GameObject RewardText;
    
    public Image[] spriteRewards1;
    public Text[] textRewardCount1;
    public Image[] spriteRewards2;
    public Text[] textRewardCount2;

    /// <summary>
    /// Rewards shown in the slots: the tier's spec list before subscribing, the user's own reward
    /// list once subscribed.
    /// </summary>
    private PacketDataSpecSubscriptionItemList[] ListReward;


    public GameObject closeButtonObj;
    bool isSubscription = false; // 구독중인 상태

    /// <summary>
    /// Anchor for the coin effect; SetRewordInfo points it at whichever reward layout it activates.
    /// </summary>
    public GameObject ObjReward;
    AppEventManager.ItemEarnedBy itemEarnedBy = AppEventManager.ItemEarnedBy.Merbership_Pack;
    AppEventManager.CoinPurchasedProductType coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Membership_Pack;

    /// <summary>
    /// Items granted by the latest server reply, kept on the popup so AfterShowEffect can show them
    /// once the coin effect ends.
    /// </summary>
    RewardItemData[] rewardItemData;
    PurchaseEventArgs purchaseEvent;
    /// <summary>
    /// Stays -1 until SetPopup runs, and GetPriceDollar returns -1 while it is negative.
    /// </summary>
    int subscriptionBuyIdx = -1;
    /// <summary>
    /// Store product order index used by SetPriceInfo to look up the localized price.
    /// </summary>
    int orderIndex = -1;

    string subscriptionName ="Membership E";
    
    public override void Start()
    {
        base.Start();
    }

    public void SetPopup()
    {
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Popup_Subscription_Title");
        subscriptionBuyIdx = MonoSingleton<PlayerDataManager>.Instance.subscriptionBuyIdx;
        // Tiers 1 to 5 map to order indexes 62 to 66, so tier 3 gives 64 and "Membership C". Any
        // other value leaves orderIndex and subscriptionName as they were, which at first are -1
        // and "Membership E".
        switch (subscriptionBuyIdx)
        {
            case 1:
                orderIndex = 62;
                subscriptionName = "Membership E";
                break;
            case 2:
                orderIndex = 63;
                subscriptionName = "Membership D";
                break;
            case 3:
                orderIndex = 64;
                subscriptionName = "Membership C";
                break;
            case 4:
                orderIndex = 65;
                subscriptionName = "Membership B";
                break;
            case 5:
                orderIndex = 66;
                subscriptionName = "Membership A";
                break;
        }

        // A nonzero SubscriptionIndex means the player is subscribed. The popup then offers only
        // the claim button, cannot be dismissed by the close button or the blocker, and skips the
        // price refresh.
        if (MonoSingleton<PlayerDataManager>.Instance.SubscriptionIndex > 0)
        {
            closeButtonObj.SetActive(false);
            isSubscription = true;
            discountArrow.SetActive(false);
            buyButton.SetActive(false);
            claimButton.SetActive(true);
            UseClosingByBlocker = false;
            policy.SetActive(false);
            ribbon.SetActive(false);
            if(RewardText != null)
            {
                RewardText.SetActive(true);
            }
        }
        else
        {
            closeButtonObj.SetActive(true);
            isSubscription = false;
            discountArrow.SetActive(true);
            buyButton.SetActive(true);
            claimButton.SetActive(false);
            UseClosingByBlocker = true;
            policy.SetActive(true);
            ribbon.SetActive(true);
            if (RewardText != null)
            {
                RewardText.SetActive(false);
            }
            SetPriceInfo();
        }
        SetRewordInfo();
    }

    /// <summary>
    /// Shows the server table's dollar price, then replaces it with the store's localized price if
    /// IAPManager has a product for orderIndex. The same string goes into the renewal text. For
    /// example, price 4.99 and rate 50 give "US $ 4.99" and "50% off" until a store product
    /// overrides the price.
    /// </summary>
    void SetPriceInfo()
    {
        PacketDataSpecSubscription info = MonoSingleton<ServerDataTable>.Instance.GetSubscriptionData(subscriptionBuyIdx);
        // As in SetRewordInfo, a tier without data leaves the price texts as they were.
        if (info == null)
        {
            return;
        }
        string strPrice = string.Empty;
        string strRatePrice = "US $ " + info.price;
        textRatedPrice.text = strRatePrice;
        strPrice = strRatePrice;
        discontRateText.text = info.rate + "% off";
        Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);
        if (product != null)
        {
            // Only the price label follows the store; the discount text keeps the server's rate.
            strRatePrice = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
            textRatedPrice.text = strRatePrice;
            strPrice = strRatePrice;
        }
        string descText = subscriptionName + " automatically renews for " + strPrice + " per week. The subscription automatically renews unless auto-renew is turned off at least 24 hours before the end of the current period.\nYour account will be charged for renewal within 24 hours prior to the end of the current period.\nYou can manage and turn off auto-renewal of the subscription by going to your account settings on the App Store after purchase.\nAny unused portion of a free trial period will be forfeited when the user purchases a subscription to that publication, where applicable.";
        subscriptionDescText.text = descText;
    }

    /// <summary>
    /// At most two rewards use the second layout, more use the first. A null spec, spec list or
    /// user list returns early and leaves the slots unchanged. For example, 2 rewards turn on
    /// ItemsParent2, fill slots 0 and 1 and hide the rest.
    /// </summary>
    void SetRewordInfo()
    {
        if (MonoSingleton<PlayerDataManager>.Instance.SubscriptionIndex == 0)
        {
            PacketDataSpecSubscription info = MonoSingleton<ServerDataTable>.Instance.GetSubscriptionData(subscriptionBuyIdx);
        
            if(info == null)
            {
                return;
            }

            if(info.list == null)
            {
                return;
            }

            ListReward = info.list;
        }
        else
        {
            var ls = MonoSingleton<ServerDataTable>.Instance.GetUserSubscriptionRewardList();
            if(ls == null)
            {
                return;
            }
            ListReward = ls.ToArray();
        }

        if (ListReward == null)
        {
            return;
        }

        Image[] spriteRewards;
        Text[] textRewardCount;

        if (ListReward.Length <= 2)
        {
            ItemsParent1.SetActive(false);
            ItemsParent2.SetActive(true);
            spriteRewards = spriteRewards2;
            textRewardCount = textRewardCount2;
            ObjReward = ObjectReward2;
        }
        else
        {
            ItemsParent1.SetActive(true);
            ItemsParent2.SetActive(false);
            spriteRewards = spriteRewards1;
            textRewardCount = textRewardCount1;
            ObjReward = ObjectReward1;
        }

        // The loop runs over the slots, not the rewards, so rewards beyond the slot count are not
        // shown. textRewardCount must have an entry for each filled slot.
        for (int i = 0; i < spriteRewards.Length; i++)
        {
            if (i >= ListReward.Length)
            {
                // Hides the slot's parent object, so its icon and count disappear together.
                spriteRewards[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                spriteRewards[i].transform.parent.gameObject.SetActive(true);

                spriteRewards[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ListReward[i]);
                textRewardCount[i].text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)ListReward[i].r_idx, ListReward[i].r_cnt);
            }
        }
    }

    /// <summary>
    /// The loading indicator stays up until WaitNetworkGetSubscriptionReward hides it.
    /// </summary>
    public void OnPressClaim()
    {
        MonoSingleton<UIManager>.Instance.ShowLoading();
        NetRequestGetSubscriptionReward.Request(new WebCommand<ResPacketGetSubscriptionReward>.NetReqCompleteHandler(WaitNetworkGetSubscriptionReward));
    }

    /// <summary>
    /// An error or incomplete reply returns silently and leaves the popup open. Otherwise the coin
    /// total is set from the server, the effect plays with add_coin, and each item is granted
    /// locally. rewardItemData is filled after ShowEffect is called; AfterShowEffect reads the
    /// field when the effect's callback fires.
    /// </summary>
    public void WaitNetworkGetSubscriptionReward(ResPacketGetSubscriptionReward res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (res == null || res.IsError() || res.m_SUBSCRIPTION_REWARD == null || res.m_SUBSCRIPTION_REWARD.myinfo == null)
        {
            return;
        }

        MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_SUBSCRIPTION_REWARD.myinfo.coin);

        int getCoin = res.m_SUBSCRIPTION_REWARD.reward_info.add_coin;

        ShowEffect(getCoin);

        rewardItemData = new RewardItemData[res.m_SUBSCRIPTION_REWARD.reward_info.item.Length];
        for (int i = 0; i < res.m_SUBSCRIPTION_REWARD.reward_info.item.Length; i++)
        {
            rewardItemData[i] = new RewardItemData();
            rewardItemData[i].item_index = (ServerItemIndex)res.m_SUBSCRIPTION_REWARD.reward_info.item[i].r_idx;
            rewardItemData[i].value = res.m_SUBSCRIPTION_REWARD.reward_info.item[i].r_cnt;

            MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(rewardItemData[i].item_index, rewardItemData[i].value, itemEarnedBy);
        }
        MonoSingleton<PlayerDataManager>.Instance.IsTodayRewardedCount = res.m_SUBSCRIPTION_REWARD.is_today_rewarded_count;
    }

    public void OnClickPrivacyPolicy()
    {
        Application.OpenURL("https://game.example/mobile/pp.html");
    }
    public void OnClickTermsOfService()
    {
        Application.OpenURL("https://game.example/mobile/ts.html");
    }

    /// <summary>
    /// Uses PlayerDataManager's current tier rather than the cached subscriptionBuyIdx. Loading is
    /// shown only when IAPManager accepts the request; OnPurchaseSuccess or OnPurchaseFailed
    /// follows.
    /// </summary>
    public void OnPressBuySubscription()
    {
        if (MonoSingleton<IAPManager>.Instance.BuySubscription(MonoSingleton<PlayerDataManager>.Instance.subscriptionBuyIdx, OnPurchaseSuccess, OnPurchaseFailed) == true)
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
        }
        else
        {
            MonoSingleton<UIManager>.Instance.HideLoading();
        }
    }

    /// <summary>
    /// Dollar price from the server table, reported with the purchase event.
    /// </summary>
    float GetPriceDollar() {
        if ( subscriptionBuyIdx < 0 )
            return -1;

        return MonoSingleton<ServerDataTable>.Instance.GetSubscriptionData( subscriptionBuyIdx ).price;
    }

    // 구매 요청 결과
    public void WaitNetworkPurchaseSubscription( ResPacketControlBuySubscription res) {
        // On a failed or incomplete reply an error popup opens, and this popup stays open with
        // nothing credited.
        MonoSingleton<UIManager>.Instance.HideLoading();

        if ( res == null || res.IsError() || res.m_BUY_SUBSCRIPTION == null || res.m_BUY_SUBSCRIPTION.myinfo == null ) {
            MonoSingleton<PopupManager>.Instance.OpenCommonPopup( global::PopupType.PopupCommonInfo, "Error", "Purchase error" );
            return;
        }

        AppEventManager.m_TempBox.coinProductType = coinPurchaseProductType;
        IAPManager.subscriptionStatus = 1;
        // 구매의 경우 0원, 1원처럼 서버로부터 받아오는 돈의 단위가 다르기 대문에 구매 이전의 돈 획득을 계산하기 위해서 각각의 금액을 별도의 변수로 사용
        var costCoinBuyingMembership = MonoSingleton<PlayerDataManager>.Instance.Coin;
        MonoSingleton<PlayerDataManager>.Instance.SetCoin( res.m_BUY_SUBSCRIPTION.myinfo.coin );
        // Coins gained are the difference around SetCoin. For example, 100 before and 350 from the
        // server give 250, which is both reported and animated.
        var getCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - costCoinBuyingMembership;
        // The map id is sent only from the game scene; everywhere else it is -1.
        int mapgid = MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game ? MapData.main.gid : -1;
        MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(mapgid, costCoinBuyingMembership, getCoin, MonoSingleton<PlayerDataManager>.Instance.Coin, itemEarnedBy);
        MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(mapgid, costCoinBuyingMembership, getCoin,0, GetPriceDollar());

        rewardItemData = new RewardItemData[res.m_BUY_SUBSCRIPTION.item.Length];
        for ( int i = 0; i < res.m_BUY_SUBSCRIPTION.item.Length; i++ ) {
            rewardItemData[i] = new RewardItemData();
            rewardItemData[i].item_index = ( ServerItemIndex ) res.m_BUY_SUBSCRIPTION.item[i].r_idx;
            rewardItemData[i].value = res.m_BUY_SUBSCRIPTION.item[i].r_cnt;
            
            MonoSingleton<PlayerDataManager>.Instance.RewardServerItem( rewardItemData[i].item_index, rewardItemData[i].value, itemEarnedBy );
        }

        // Storing the subscription index makes the next SetPopup show the claim layout.
        MonoSingleton<PlayerDataManager>.Instance.SubscriptionIndex = res.m_BUY_SUBSCRIPTION.subscription_index;
        MonoSingleton<PlayerDataManager>.Instance.IsTodayRewardedCount = res.m_BUY_SUBSCRIPTION.is_today_rewarded_count;

        ShowEffect(getCoin);
    }


    public void ShowEffect( int getCoin)
    {
        // AfterShowEffect is passed as the completion callback, so closing and the item list wait
        // for the animation.
        MonoSingleton<UIManager>.Instance.ShowGetCoinEffect(ObjReward.transform, Vector2.zero, AfterShowEffect, getCoin);
    }

    /// <summary>
    /// Closes this popup first, then opens the reward list only when the reply granted items.
    /// </summary>
    void AfterShowEffect()
    {
        OnEventClose();

        if (rewardItemData != null && rewardItemData.Length > 0)
        {
            PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
            if (popup)
            {
                popup.SetData(rewardItemData);
            }
        }
    }

    /// <summary>
    /// The store receipt is copied into the server request, and lid carries the tier. Loading is
    /// shown again until WaitNetworkPurchaseSubscription hides it.
    /// </summary>
    void OnPurchaseSuccess( PurchaseEventArgs e = null ) {
        purchaseEvent = e;
        ReqPacketControlBuySubscription req = new ReqPacketControlBuySubscription();
        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, req);
        req.lid = MonoSingleton<PlayerDataManager>.Instance.subscriptionBuyIdx;
        MonoSingleton<UIManager>.Instance.ShowLoading();
        NetRequestControl.RequestBuySubscription( req, WaitNetworkPurchaseSubscription );
    }

    void OnPurchaseFailed( PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
    {
        // Hides the loading indicator so the popup can be used again; nothing is credited.
        MonoSingleton<UIManager>.Instance.HideLoading();
    }

    public override void OnEventClose()
    {
        base.OnEventClose();

    }

}
