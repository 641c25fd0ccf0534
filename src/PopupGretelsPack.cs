/*
 * Shows one of three packs (package type 1, 2 or 3) bought with real money, and completes the
 * purchase. SetPopup must run first: it picks the title, the analytics tags and the server package
 * index, fills the reward slots, and resolves the store order index that OnPressButtonBuy passes
 * to IAPManager. A successful store purchase goes to OnPurchaseSuccess, which sends the receipt to
 * the server; WaitNetworkPurchasePackage then applies the coin and reward amounts and opens a
 * reward popup. While the popup is open, it raises the star candy and water currency menus of the
 * GretelsTree scene above itself, and OnEventClose and the reward callback lower them again.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PopupGretelsPack : Popup
{
    public Text TextTitle;

    public Image[] spriteRewards;

    public Text[] textRewardCount;

    public Image plusImage;

    public GameObject decoWater;

    public GameObject decoStar;

    public Text textRatedPrice;

    public Text discontRateText;

    private PacketDataSpecPackage packageData;

    private PacketDataSepcPackageItemList[] ListReward;

    private PurchaseEventArgs purchaseEvent;

    /// <summary>
    /// Store product index used for buying; it is -1 until SetPopup maps a known package index to
    /// it.
    /// </summary>
    private int orderIndex = -1;

    private AppEventManager.ItemEarnedBy itemEarnedBy;

    /// <summary>
    /// SetPopup overwrites this for package types 1 to 3; the initial value stays only if another
    /// type is passed.
    /// </summary>
    private AppEventManager.CoinPurchasedProductType coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Halloween;

    /// <summary>
    /// Server package index read from PlayerDataManager for the chosen pack; it is -1 until
    /// SetPopup sets it.
    /// </summary>
    private int packageIndex = -1;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Raises or lowers the star candy currency menu above the popup, but only when the current
    /// scene is exactly SceneGretelsTree (a subclass would not match); in any other scene it does
    /// nothing.
    /// </summary>
    private void SetStarCandyCurrencyMenuLayer(bool isPopupOverLayer)
    {
        if (MonoSingleton<SceneControlManager>.Instance.CurrentScene.GetType() != typeof(SceneGretelsTree))
            return;

        SceneGretelsTree sceneGretelsTree = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
        sceneGretelsTree.SetStarCandyCurrencyMenuLayer(isPopupOverLayer);
    }

    /// <summary>
    /// Same scene check as above, applied to the water currency menu.
    /// </summary>
    private void SetWaterCurrencyMenuLayer(bool isPopupOverLayer)
    {
        if (MonoSingleton<SceneControlManager>.Instance.CurrentScene.GetType() != typeof(SceneGretelsTree))
            return;

        SceneGretelsTree sceneGretelsTree = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
        sceneGretelsTree.SetWaterCurrencyMenuLayer(isPopupOverLayer);
    }

    public void SetPopup(int packageType)
    {
        // Type 1 shows the water pack and raises only the water menu, 2 shows the star pack with
        // only the star candy menu, and 3 shows the tree pack with both; any other value leaves
        // the title, the tags and packageIndex as they were.
        switch (packageType)
        {
            case 1:
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Gretels_Water_Pack");
                itemEarnedBy = AppEventManager.ItemEarnedBy.Gretels_Water_Pack;
                coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Gretels_Water_Pack;
                packageIndex = MonoSingleton<PlayerDataManager>.Instance.waterPackIdx;
                SetStarCandyCurrencyMenuLayer(false);
                SetWaterCurrencyMenuLayer(true);
                break;
            case 2:
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Gretels_Star_Pack");
                itemEarnedBy = AppEventManager.ItemEarnedBy.Gretels_Star_Pack;
                coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Gretels_Star_Pack;
                packageIndex = MonoSingleton<PlayerDataManager>.Instance.starPackIdx;
                SetStarCandyCurrencyMenuLayer(true);
                SetWaterCurrencyMenuLayer(false);
                break;
            case 3:
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Gretels_Tree_Pack");
                itemEarnedBy = AppEventManager.ItemEarnedBy.Gretels_Tree_Pack;
                coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Gretels_Tree_Pack;
                packageIndex = MonoSingleton<PlayerDataManager>.Instance.treePackIdx;
                SetStarCandyCurrencyMenuLayer(true);
                SetWaterCurrencyMenuLayer(true);
                break;
        }

        // The reward list comes from the server package table; if no package is found, ListReward
        // keeps whatever it held before.
        packageData = MonoSingleton<ServerDataTable>.Instance.GetPackageData(packageIndex);

        if (packageData != null)
            ListReward = packageData.list;
        
        // The plus sign between reward slots is shown only for two or more rewards.
        if (ListReward.Length > 1)
            plusImage.gameObject.SetActive(true);
        else
            plusImage.gameObject.SetActive(false);

        // Slots past the end of the reward list hide their parent object. Filled slots pick the
        // water or star candy sprite and show the count formatted by PlayerDataManager, while
        // other item kinds keep the slot's previous sprite.
        for (int i = 0; i < spriteRewards.Length; ++i)
        {
            if (i >= ListReward.Length)
            {
                spriteRewards[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                spriteRewards[i].transform.parent.gameObject.gameObject.SetActive(true);

                ServerItemIndex serverItemIndex = (ServerItemIndex)ListReward[i].r_idx;
                if (serverItemIndex == ServerItemIndex.Water)
                    spriteRewards[i].sprite = MonoSingleton<UIManager>.Instance.SpriteRewardWater;
                else if (serverItemIndex == ServerItemIndex.StarCandy)
                    spriteRewards[i].sprite = MonoSingleton<UIManager>.Instance.SpriteRewardStar;

                textRewardCount[i].text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)ListReward[i].r_idx, ListReward[i].r_cnt);
            }
        }

        // A single reward is centered and turns on the decoration matching its r_idx (13 turns on
        // decoWater, 14 turns on decoStar); two rewards are stacked at y = 103 and y = -103. The
        // decorations are only switched on here, and OnEventClose switches them off.
        if (ListReward.Length == 1 && ListReward[0] != null)
        {
            spriteRewards[0].transform.parent.localPosition = new Vector3(0, 0, 0);

            if (ListReward[0].r_idx == 13)
            {
                decoWater.SetActive(true);
            }
            else if (ListReward[0].r_idx == 14)
            {
                decoStar.SetActive(true);
            }
        }
        else if (ListReward.Length == 2 && ListReward[0] != null && ListReward[1] != null)
        {
            spriteRewards[0].transform.parent.localPosition = new Vector3(0, 103, 0);
            spriteRewards[1].transform.parent.localPosition = new Vector3(0, -103, 0);
        }

        // Package indices 41 to 52 map to store order indices 50 to 61, always nine higher; for
        // example, 45 gives 54. Any other package index leaves orderIndex unchanged, so it stays
        // -1 on a first call.
        switch (packageIndex)
        {
            case 41:
                orderIndex = 50;
                break;
            case 42:
                orderIndex = 51;
                break;
            case 43:
                orderIndex = 52;
                break;
            case 44:
                orderIndex = 53;
                break;
            case 45:
                orderIndex = 54;
                break;
            case 46:
                orderIndex = 55;
                break;
            case 47:
                orderIndex = 56;
                break;
            case 48:
                orderIndex = 57;
                break;
            case 49:
                orderIndex = 58;
                break;
            case 50:
                orderIndex = 59;
                break;
            case 51:
                orderIndex = 60;
                break;
            case 52:
                orderIndex = 61;
                break;
        }

        // The price starts as the server's dollar price and discount rate, and is then replaced by
        // the store's localized price when IAPManager knows the product.
        textRatedPrice.text = "US $ " + packageData.price;
        discontRateText.text = (packageData.rate) + "% off";

        Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);

        if (product != null)
        {
            textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
        }
    }

    /// <summary>
    /// When BuyProduct reports that the purchase started, a loading overlay is shown and stays
    /// until WaitNetworkPurchasePackage or OnPurchaseFailed hides it; otherwise any loading overlay
    /// is hidden.
    /// </summary>
    public void OnPressButtonBuy()
    {
        SoundSFX.Play(SFXIndex.ButtonClick, false, 0f, null);
        bool buyProductResult = MonoSingleton<IAPManager>.Instance.BuyProduct(orderIndex, OnPurchaseSuccess, OnPurchaseFailed);

        if (buyProductResult)
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
        }
        else
        {
            MonoSingleton<UIManager>.Instance.HideLoading();
        }
    }

    /// <summary>
    /// Called by IAPManager after the store approves the payment. It copies the store receipt into
    /// a buy-package request tagged with the package's sp_idx and sends it to the server with
    /// WaitNetworkPurchasePackage as the reply handler. It then reports the purchase to tracking
    /// and to a predefined purchase event, using the product's localized price and currency code.
    /// The loading overlay stays up, and only the server reply hides it.
    /// </summary>
    public void OnPurchaseSuccess(PurchaseEventArgs e = null)
    {
        purchaseEvent = e;

        ReqPacketControlBuyPackage req = new ReqPacketControlBuyPackage();

        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, req);

        req.lid = packageData.sp_idx;

        NetRequestControl.RequestBuyPackage(req, WaitNetworkPurchasePackage);

        IAPManager.IAPTuneEvent(purchaseEvent, packageData.sp_idx, "GretelsPack");

        MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase((float)purchaseEvent.purchasedProduct.metadata.localizedPrice
            , purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);

    }

    /// <summary>
    /// Dollar price of the current package from the server package table, or 0 if packageIndex is
    /// not a key in it; it is used only for the purchase analytics event.
    /// </summary>
    private float GetPriceDollar()
    {
        float priceDollar = 0f;
        if (MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
        {
            priceDollar = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex].price;
        }

        return priceDollar;
    }

    /// <summary>
    /// Handles the server's reply to the buy-package request.
    /// </summary>
    public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        // Any missing part of the reply counts as an error: no rewards are granted and the popup
        // stays open.
        if (res == null || res.IsError() || res.m_BUY_PACKAGE == null || res.m_BUY_PACKAGE.myinfo == null || res.m_BUY_PACKAGE.cs == null)
        {
            MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonInfo, "Error", "Purchase error", null, null, null);
        }
        else
        {
            // Gained coin is the difference between the server's coin total and the local one; for
            // example, 100 before and 130 from the server gives 30, and it is 0 when the pack
            // holds no coin.
            int beforeCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
            MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);
            int gainedCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeCoin;
            // The map's gid is reported only from the Game scene; otherwise -1 is reported.
            int currentGid = (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : -1;

            // The product type goes into the shared AppEventManager.m_TempBox before the purchased
            // event is sent.
            AppEventManager.m_TempBox.coinProductType = coinPurchaseProductType;
            MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(currentGid, beforeCoin, gainedCoin, 0, GetPriceDollar());


            // Closing first lowers both currency menus and hides the decorations. The loop below
            // raises again only the menus for currencies actually granted, so they show above the
            // reward popup.
            OnEventClose();

            // Each reward entry becomes a RewardItemData for the reward popup, and star candy and
            // water amounts are also added to the player's data, tagged with the pack's
            // ItemEarnedBy value.
            RewardItemData[] getReward = new RewardItemData[ListReward.Length];
            for (int i = 0; i < ListReward.Length; i++)
            {
                getReward[i] = new RewardItemData();
                getReward[i].item_index = (ServerItemIndex)ListReward[i].r_idx;
                getReward[i].value = ListReward[i].r_cnt;


                ServerItemIndex serverItemIndex = (ServerItemIndex)ListReward[i].r_idx;
                if (serverItemIndex == ServerItemIndex.StarCandy)
                {
                    MonoSingleton<PlayerDataManager>.Instance.IncreaseStarCandy(ListReward[i].r_cnt, itemEarnedBy);
                    SetStarCandyCurrencyMenuLayer(true);
                }
                else if (serverItemIndex == ServerItemIndex.Water)
                {
                    MonoSingleton<PlayerDataManager>.Instance.IncreaseWater(ListReward[i].r_cnt, itemEarnedBy);
                    SetWaterCurrencyMenuLayer(true);
                }
            }
            // GetRewordCallback is handed to the reward popup when it is opened.
            if (getReward != null && 0 < getReward.Length)
            {
                PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems, true, GetRewordCallback) as PopupRewardItems;
                if (popup)
                    popup.SetData(getReward);
            }

        }
    }

    /// <summary>
    /// In the Lobby scene it plays the water reward effect and then the star candy one, whichever
    /// rewards the pack held. It then lowers both currency menus that were raised for the reward
    /// popup.
    /// </summary>
    void GetRewordCallback()
    {
        if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
        {
            MonoSingleton<UIOverlayEffectManager>.Instance.ShowGetRewardEffect(ServerItemIndex.Water);
            MonoSingleton<UIOverlayEffectManager>.Instance.ShowGetRewardEffect(ServerItemIndex.StarCandy, null, 0.5f);
        }

        SetStarCandyCurrencyMenuLayer(false);
        SetWaterCurrencyMenuLayer(false);
    }

    /// <summary>
    /// Hides the loading overlay; a user cancel closes silently, and any other reason opens the
    /// purchase failed popup. The pack popup stays open either way.
    /// </summary>
    public void OnPurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (reason != PurchaseFailureReason.UserCancelled)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed);
        }
    }

    /// <summary>
    /// Resetting the decorations here matters because SetPopup only switches them on, so a reused
    /// popup would otherwise keep the previous pack's decoration.
    /// </summary>
    public override void OnEventClose()
    {
        SetStarCandyCurrencyMenuLayer(false);
        SetWaterCurrencyMenuLayer(false);
        decoWater.SetActive(false);
        decoStar.SetActive(false);
        base.OnEventClose();
    }


    private enum GretelsPackageType
    {
        WaterPack1,
        WaterPack2,
        WaterPack3,
        WaterPack4,
        StarPack1,
        StarPack2,
        StarPack3,
        StarPack4,
        TreePack1,
        TreePack2,
        TreePack3,
        TreePack4
    }
}
