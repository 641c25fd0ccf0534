/*
 * Shows an offer for a single booster pack, buys it through the in-app store and applies what the
 * server grants. SetPopup picks the package and store product from the booster type and fills the
 * labels. Start then closes the popup if the server table lacks that package; otherwise it logs
 * that the offer was shown. OnPressButtonBuy starts the store purchase, OnPurchaseSuccess forwards
 * the receipt to the server, and WaitNetworkPurchasePackage grants the items, updates coins and
 * player info, logs analytics and closes all popups. purchaseReachedStep records how far the
 * funnel got, so OnEventClose can report a purchase that was not finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;

public class PopupBoosterPack : Popup
{
	/// <summary>
	/// Funnel category passed to this class's funnel events. SetPopup switches it to the push
	/// variant, so SetPopup must run before Start logs the shown step.
	/// </summary>
	AppEventManager.PurchaseTypeOfPopup appEventPopupType = AppEventManager.PurchaseTypeOfPopup.Ingame_Item_Pack; 

	public Text textRatedPrice;
	public Text textDiscountRate;
	public Image spriteReward;
	public Text textRewardCount;
	public Text textAddCount;

	/// <summary>
	/// SetPopup replaces this with the server table entry, which may be null. In that case Start
	/// closes the popup before any purchase can read sp_idx.
	/// </summary>
	PacketDataSpecPackage packageData = new PacketDataSpecPackage();
	/// <summary>
	/// Store product index passed to IAPManager. It stays -1 until SetPopup maps a booster type,
	/// e.g. Hammer gives 13.
	/// </summary>
	int orderIndex = -1;
	/// <summary>
	/// Key into ServerDataTable.m_dicTablePackage. It is 0 until SetPopup sets 3, 4 or 5, and both
	/// Start and GetPriceDollar look it up.
	/// </summary>
	int packageIndex;
	/// <summary>
	/// Furthest funnel step reached. OnEventClose reports it unless it is Purchased.
	/// </summary>
	AppEventManager.PurchaseReachedStep purchaseReachedStep;
	PurchaseEventArgs purchaseEvent;
	/// <summary>
	/// Set when the offer came from a push. It switches the funnel category, shows the bonus label,
	/// and changes how granted items are counted and shown.
	/// </summary>
	bool isOpenedByPush;

	/// <summary>
	/// Sends the conversion-rate event, using the whole seconds since the popup opened. It is
	/// called with Purchased after a grant, and from OnEventClose with the last step reached.
	/// </summary>
	public void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step)
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConversionRate(
			appEventPopupType,
			step,
			beforeCoin,
			0,
			GetPriceDollar(),
			(int)(DateTime.Now - PopupOpenDateTime).TotalSeconds);
	}

    public void SetPopup(Booster.BoosterType type, bool _isOpenedByPush = false)
    {
		isOpenedByPush = _isOpenedByPush;

		AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Null;
		// WaitNetworkPurchasePackage turns this layer off again when the server reply is an error.
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);

		if (isOpenedByPush)
		{
			appEventPopupType = AppEventManager.PurchaseTypeOfPopup.Push__x__1_More_Ingame_Item_Pack;
		}

        // Each booster type maps to a package index, a store order index that is the package index
        // plus 10, and a sprite. Any other type falls back to the Hammer pack.
        switch (type)
        {
            case Booster.BoosterType.Hammer:
                packageIndex = 3;
				orderIndex = 13;
                spriteReward.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ServerItemIndex.BoosterHammer, true);
                break;
            case Booster.BoosterType.CandyCrane:
                packageIndex = 4;
				orderIndex = 14;
                spriteReward.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ServerItemIndex.BoosterCrane, true);
                break;
            case Booster.BoosterType.CandyPack:
                packageIndex = 5;
				orderIndex = 15;
                spriteReward.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ServerItemIndex.BoosterCandyPack, true);
                break;
            default:
                packageIndex = 3;
				orderIndex = 13;
                spriteReward.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ServerItemIndex.BoosterHammer, true);
                break;
        }

        packageData = MonoSingleton<ServerDataTable>.Instance.GetPackageData(packageIndex);
        // Without the package Start closes the popup, so nothing is read here.
        if (packageData == null)
            return;
        textDiscountRate.text = packageData.rate + "% off";
        textRatedPrice.text = "US $ " + packageData.price;

        // A package without entries shows a fixed x10.
        if (packageData.list.Length >= 1)
        {
            textRewardCount.text = "x" + packageData.list[0].r_cnt;
        }
        else
        {
            textRewardCount.text = "x10";
        }

		// In the push variant the label shows the bonus a_cnt of the first entry, which is added
		// on top of r_cnt when granted; a package without entries shows none.
		if (isOpenedByPush && packageData.list.Length >= 1)
			textAddCount.text = packageData.list[0].a_cnt + " more";

		// When the store knows the product, its localized price replaces the US dollar text taken
		// from the table above.
		Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);
		if (product != null)
		{
			textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
		}
    }

    /// <summary>
    /// Relies on SetPopup having set packageIndex. With no table entry, the popup closes through
    /// the base class, which skips this class's OnEventClose, so no funnel event is sent.
    /// </summary>
    public override void Start()
    {
        if (!MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
        {
            base.OnEventClose();
            return;
        }

        base.Start();

		// Starting at PopupOpened means a close before buying reports that step.
		purchaseReachedStep = AppEventManager.PurchaseReachedStep.PopupOpened;
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelPopupShown(appEventPopupType);
	}

	public void OnPressButtonBuy()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);

		// Elapsed seconds are measured from the timestamp in the shared temp box, not from when
		// this popup opened.
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelButtonClicked(
			appEventPopupType,
			0,
			GetPriceDollar(),
			(int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);

		// BuyProduct reports whether the store purchase started. The loading overlay then stays
		// until OnPurchaseFailed or the server reply in WaitNetworkPurchasePackage hides it.
		if (MonoSingleton<IAPManager>.Instance.BuyProduct(orderIndex, OnPurchaseSuccess, OnPurchaseFailed))
			MonoSingleton<UIManager>.Instance.ShowLoading();
		else
			MonoSingleton<UIManager>.Instance.HideLoading();
	}

	public void OnPurchaseSuccess(PurchaseEventArgs e = null)
	{
		//storing packge information
		purchaseEvent = e;

		// The store receipt is copied into the server request, which is tagged below with the
		// package's sp_idx. The server reply arrives in WaitNetworkPurchasePackage.
		ReqPacketControlBuyPackage reqPacket = new ReqPacketControlBuyPackage();
		IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, reqPacket);

		reqPacket.lid = packageData.sp_idx;
		NetRequestControl.RequestBuyPackage(reqPacket, WaitNetworkPurchasePackage);

		IAPManager.IAPTuneEvent(purchaseEvent, packageData.sp_idx, "BoosterPack");

		// Reports the price in the store's local currency, separate from the dollar price used by
		// the funnel events.
		MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase(
			(float)purchaseEvent.purchasedProduct.metadata.localizedPrice,
			purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);
	}

	public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		// Any missing part of the reply counts as a failure: the coin menu layer is turned off, an
		// error popup is shown and nothing is granted.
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

		// After the loop, count holds the last item's value, and that is what
		// SendAppEventPackagePurchaseIngameitem reports.
		int count = 0;
		if (res.m_BUY_PACKAGE.item != null)
		{
			for (int i = 0; i < res.m_BUY_PACKAGE.item.Length; i++)
			{
				count = res.m_BUY_PACKAGE.item[i].r_cnt;

				// 부스터 Push 팝업의 경우, 보여지는 보상 갯수는 추가된 갯수를 합친 갯수이다.
				if (isOpenedByPush)
				{
					count = count + res.m_BUY_PACKAGE.item[i].a_cnt;
				}

				// The booster type index also serves as an offset into SpawnStringEffectType
				// below, e.g. type 2 gives ItemBlockEnd + 2.
				int itemType = (int)ServerDataTable.GetBoosterTypeFromServerItemIndex((ServerItemIndex)res.m_BUY_PACKAGE.item[i].r_idx);

				// Push purchases credit the boosters directly and open a reward popup for each
				// item. Otherwise the in-game panel's effect call gets the type, count and earn
				// source instead.
				if (isOpenedByPush)
				{
					MonoSingleton<PlayerDataManager>.Instance.IncreaseBoosterData((Booster.BoosterType)itemType, count, AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);

					PopupRewardItems p = (MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems);
					if (p)
					{
						p.SetData(res.m_BUY_PACKAGE.item[i].r_idx, count, 0);
					}
				}
				else
				{
					CPanelGameUI.Instance.ThrowPurchasedBoosterItemEffect(
						(SpawnStringEffectType)(SpawnStringEffectType.ItemBlockEnd + itemType),
						itemType,
						count,
						AppEventManager.ItemEarnedBy.Purchased_with_Real_Money);
				}
			}
		}

		// depositedCoinCount is the server's coin total minus the local one. For example, 500
		// locally and 650 from the server gives 150.
		int beforeCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
		MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);
		int depositedCoinCount = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeCoin;

		// Uses the current map's gid only inside the game scene, and -1 anywhere else.
		int mapId =(MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : -1;

		if (isOpenedByPush)
		{
			AppEventManager.m_TempBox.coinProductType = AppEventManager.CoinPurchasedProductType.Push__x__1_More_Ingame_Item_Pack;
		}
		else
		{
			AppEventManager.m_TempBox.coinProductType = AppEventManager.CoinPurchasedProductType.Ingame_Item_Pack;
		}

		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(
			mapId, beforeCoin, depositedCoinCount, 0, GetPriceDollar());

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

		MonoSingleton<AppEventManager>.Instance.SendAppEventPackagePurchaseIngameitem(mapId, beforeCoin, count, GetPriceDollar(), orderIndex);

		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(
			appEventPopupType,
			beforeCoin,
			0,
			GetPriceDollar(),
			(int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
		// Setting Purchased here stops OnEventClose from sending a second funnel event.
		purchaseReachedStep = AppEventManager.PurchaseReachedStep.Purchased;
		SendAppEventPurchaseFunnel(beforeCoin, AppEventManager.PurchaseReachedStep.Purchased);

		// Player info is replaced only after the first-purchase check above has read the old
		// pay_cnt, so that check sees the count from before this purchase.
		MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;
		MonoSingleton<UIManager>.Instance.UpdateCoinShopTag();

		MonoSingleton<PopupManager>.Instance.CloseAllPopup();
	}

	public void OnPurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		// A user cancel logs a canceled event and moves the step to ClickedPurchaseButton, which a
		// later close then reports. Any other reason opens the purchase-failed popup and leaves
		// the step unchanged.
		switch (reason)
		{
			case PurchaseFailureReason.UserCancelled:
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelCanceled(
						appEventPopupType,
						0,
						GetPriceDollar(),
						(int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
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

		// Closes first, then reports the funnel with the current coin total, unless the step is
		// already Purchased.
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
		float value = 0;

		if (MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex) == true)
		{
			value = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex].price;
		}

		return value;
	}
}
