/*
 * Offers a pack that grants again the boosters counted as used in the current game, buys it in the
 * store and credits it once the server confirms. SetPopup picks one of two packages by its flag,
 * fills the price and coin labels, and calls SetItemLayout to show each booster with a nonzero
 * count in GameMain.main.UsedBoosterCount. After Start checks that the package exists, the flow
 * runs through OnPressButtonBuy, the store callbacks, and then WaitNetworkPurchasePackage. That
 * last step grants those use counts, syncs coins, logs analytics, and plays a coin effect that
 * closes the popup. purchaseReachedStep lets OnEventClose report a funnel that was not finished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupBuyBack : Popup, IAppEventPurchaseFunnel
{
	public Text RewardCoinCount;
	public Text PackageCost;
	/// <summary>
	/// Layouts for one to four boosters. For n used boosters, the layout at index n-1 is shown.
	/// </summary>
	public GameObject[] ObjItemLayout = new GameObject[4];

	PacketDataSpecPackage packageData = new PacketDataSpecPackage();
	/// <summary>
	/// Store product index. It stays -1 until SetPopup sets 16 or 17.
	/// </summary>
	int orderIndex = -1;
	/// <summary>
	/// Table key, 6 or 7 from SetPopup, which Start and GetPriceDollar both look up.
	/// </summary>
	int packageIndex;
	/// <summary>
	/// Furthest funnel step reached, which OnEventClose reports unless it is Purchased.
	/// </summary>
	AppEventManager.PurchaseReachedStep purchaseReachedStep;
	UnityEngine.Purchasing.PurchaseEventArgs purchaseEvent;
	
	/// <summary>
	/// Sends the buyback conversion-rate event with the whole seconds since the popup opened.
	/// </summary>
	public void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step)
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConversionRate(
			AppEventManager.PurchaseTypeOfPopup.Buyback_Pack,
			step,
			beforeCoin,
			0,
			GetPriceDollar(),
			(int)(System.DateTime.Now - PopupOpenDateTime).TotalSeconds);
	}

    public void SetPopup(bool IsUsedMuchItem)
    {
		AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Null;
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);

		// True selects package 7 and order 17; false selects package 6 and order 16. In both cases
		// the order index is the package index plus 10.
		if (IsUsedMuchItem)
        {
			packageIndex = 7;
			orderIndex = 17;
        }
        else
        {
			packageIndex = 6;
			orderIndex = 16;
        }

		packageData = MonoSingleton<ServerDataTable>.Instance.GetPackageData(packageIndex);
		// Without the package Start closes the popup, so nothing is read here.
		if (packageData == null)
			return;

		PackageCost.text = "US $ " + packageData.price;
		// A package without entries shows a fixed x10.
		if (packageData.list.Length >= 1)
		{
			RewardCoinCount.text = "x" + packageData.list[0].r_cnt;
		}
		else
		{
			RewardCoinCount.text = "x10";
		}

		// A localized store price, when available, replaces the US dollar text.
		UnityEngine.Purchasing.Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);
		if (product != null)
		{
			PackageCost.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
		}

		// Runs only when the package exists, because the early return above skips it.
		SetItemLayout();
    }

    void SetItemLayout()
    {
        // Collects booster types by their index in UsedBoosterCount. For example, counts {0, 2, 0,
        // 1} give the types with index 1 and 3, so the two-item layout ObjItemLayout[1] is used.
        List<Booster.BoosterType> itemList = new List<Booster.BoosterType>();

        for (int i = 0; i < GameMain.main.UsedBoosterCount.Length; i++)
        {
            if (GameMain.main.UsedBoosterCount[i] > 0)
            {
                itemList.Add((Booster.BoosterType)i);
            }
        }

        // With no used boosters, every layout keeps its current visibility.
        if (itemList.Count == 0)
            return;

        GameObject Layout = ObjItemLayout[itemList.Count - 1];

        // Hides every layout before showing the chosen one, so only one set is visible.
        for (int i = 0; i < ObjItemLayout.Length; i++)
        {
            ObjItemLayout[i].SetActive(false);
        }

        Layout.SetActive(true);

        int count = 0;
        // Images and texts are matched to itemList by child order. The nth Image gets the nth used
        // booster's sprite, and the nth Text gets its use count.
        foreach (Image img in Layout.GetComponentsInChildren<Image>())
        {
            int boosterIndex = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex(itemList[count]);
            img.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)boosterIndex, true);
            count++;
        }

        count = 0;
        foreach (Text text in Layout.GetComponentsInChildren<Text>())
        {
            text.text = "x" + GameMain.main.UsedBoosterCount[(int)itemList[count]];
             
            count++;
        }
    }

    /// <summary>
    /// With no table entry for packageIndex, the popup closes through the base class without any
    /// funnel event. Otherwise the step starts at PopupOpened.
    /// </summary>
    public override void Start()
    {
        if (!MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
        {
            base.OnEventClose();
            return;
        }

        base.Start();

		purchaseReachedStep = AppEventManager.PurchaseReachedStep.PopupOpened;
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelPopupShown(AppEventManager.PurchaseTypeOfPopup.Buyback_Pack);
	}

	public void OnPressButtonBuy()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);

		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelButtonClicked(
			AppEventManager.PurchaseTypeOfPopup.Buyback_Pack,
			0,
			GetPriceDollar(),
			(int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);

		// The loading overlay shown here stays until OnPurchaseFailed or
		// WaitNetworkPurchasePackage hides it.
		if (MonoSingleton<IAPManager>.Instance.BuyProduct(orderIndex, OnPurchaseSuccess, OnPurchaseFailed))
			MonoSingleton<UIManager>.Instance.ShowLoading();
		else
			MonoSingleton<UIManager>.Instance.HideLoading();
	}

	public void OnPurchaseSuccess(UnityEngine.Purchasing.PurchaseEventArgs e = null)
	{
		// storing packge information
		purchaseEvent = e;

		// send Buy Request
		ReqPacketControlBuyPackage reqPacket = new ReqPacketControlBuyPackage();
		IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, reqPacket);

		// sp_idx identifies the package to the server, and the reply comes back in
		// WaitNetworkPurchasePackage.
		reqPacket.lid = packageData.sp_idx;
		NetRequestControl.RequestBuyPackage(reqPacket, WaitNetworkPurchasePackage);

		IAPManager.IAPTuneEvent(purchaseEvent, packageData.sp_idx, "BuyBack");

		MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase(
			(float)purchaseEvent.purchasedProduct.metadata.localizedPrice,
			purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);
	}

	public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		// Any missing part of the reply is a failure: the coin menu layer turns off, an error
		// popup is shown and nothing is granted.
		if (res == null
			|| res.IsError()
			|| res.m_BUY_PACKAGE == null
			|| res.m_BUY_PACKAGE.myinfo == null
			|| res.m_BUY_PACKAGE.cs == null)
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
			MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonInfo,
				"Error", "Purchase error", null, null, null, true);
			return;
		}

        // The boosters granted are the local per-game use counts, not a list from the server. For
        // example, a use count of 2 grants 2 of that booster's server item.
        for (int i = 0; i < GameMain.main.UsedBoosterCount.Length; i++)
        {
            if (GameMain.main.UsedBoosterCount[i] > 0)
            {
                int BoosterServerIndex = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex((Booster.BoosterType)i);
                int Count = GameMain.main.UsedBoosterCount[i];

                MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)BoosterServerIndex, Count, AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);
            }
        }

		// depositedCoinCount is the server total minus the local total. For example, 300 locally
		// and 800 from the server gives 500.
		int beforeCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
		MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);
		int depositedCoinCount = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeCoin;

		int mapId = (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : -1;

		// Stored in the shared temp box ahead of the coin events below.
		AppEventManager.m_TempBox.coinProductType = AppEventManager.CoinPurchasedProductType.Buyback_Pack;
		// The coin-purchased, purchased and coin-earned events all get the same deposited amount.
		// The earned event also gets the new total.
		MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(
			mapId, beforeCoin, depositedCoinCount, 0, GetPriceDollar());

		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(
			mapId, beforeCoin, depositedCoinCount, 0, GetPriceDollar());

		MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(
			mapId, beforeCoin, depositedCoinCount, MonoSingleton<PlayerDataManager>.Instance.Coin, AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);

		//	처음 구매 행동 체크	-	mapID 와 beforecoin 은 안넣어도 됨
		if (MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 0)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(mapId
				, beforeCoin
				, depositedCoinCount
				, 0
				, GetPriceDollar(), orderIndex
				);
		}

		MonoSingleton<AppEventManager>.Instance.SendAppEventPackagePurchaseBuyback(mapId, beforeCoin, depositedCoinCount, GetPriceDollar(), orderIndex);

		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(
			AppEventManager.PurchaseTypeOfPopup.Buyback_Pack,
			beforeCoin,
			0,
			GetPriceDollar(),
			(int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
		purchaseReachedStep = AppEventManager.PurchaseReachedStep.Purchased;
		SendAppEventPurchaseFunnel(beforeCoin, AppEventManager.PurchaseReachedStep.Purchased);

		// Replaced only after the first-purchase check has read the old pay_cnt.
		MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;
		MonoSingleton<UIManager>.Instance.UpdateCoinShopTag();

		// The coin effect calls OnEventClose when it finishes. That close sends no funnel event
		// because the step is already Purchased.
		MonoSingleton<UIManager>.Instance.ShowGetCoinEffect(transform, Vector2.zero, OnEventClose, depositedCoinCount);
	}

	public void OnPurchaseFailed(UnityEngine.Purchasing.PurchaseFailureReason reason = UnityEngine.Purchasing.PurchaseFailureReason.Unknown)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		// A user cancel logs a canceled event and moves the step to ClickedPurchaseButton. Any
		// other reason opens the purchase-failed popup.
		switch (reason)
		{
			case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelCanceled(
						AppEventManager.PurchaseTypeOfPopup.Buyback_Pack,
						0,
						GetPriceDollar(),
						(int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
					purchaseReachedStep = AppEventManager.PurchaseReachedStep.ClickedPurchaseButton;
				}
				break;
			default:
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed);
				break;
		}
	}

	public override void OnEventClose()
	{
		base.OnEventClose();

		// Reports the funnel with the current coin total unless a purchase already reported
		// Purchased.
		if (purchaseReachedStep != AppEventManager.PurchaseReachedStep.Purchased)
		{
			SendAppEventPurchaseFunnel(MonoSingleton<PlayerDataManager>.Instance.Coin, purchaseReachedStep);
		}
	}

	/// <summary>
	/// Returns the table price of the current package, or 0 when packageIndex has no entry.
	/// </summary>
	float GetPriceDollar()
	{
		float value = 0.0f;

		if (MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex) == true)
		{
			value = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex].price;
		}

		return value;
	}
}
