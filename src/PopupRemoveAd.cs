/*
 * Offers an ad-removal package whose tier depends on how often the popup has been opened, and buys
 * it through the store. A successful store purchase sends the receipt to the server, whose reply
 * updates coins and player info, grants the package items and logs purchase events. packageIndex
 * selects the server package and packageOrderIndex, set by SetPackageData, selects the store
 * product; both are set in Start before any purchase.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class PopupRemoveAd : Popup
{
	public Text textRatedPrice;
	public Text textDesc;

	public GameObject[] characterImagObj;
	
	int packageIndex;
	int packageOrderIndex = -1;
	PurchaseEventArgs purchaseEvent;
	AppEventManager.PurchaseTypeOfPopup purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.ADRemove;
	AppEventManager.ItemEarnedBy itemEarnedBy = AppEventManager.ItemEarnedBy.ADRemove;

	public override void Start ()
	{
		base.Start ();

		// 광고제거 팝업 열은 횟수를 플레이어 프렙에 저장
		int popupOpenCount = PlayerPrefs.GetInt ("REMOVE_AD_POPUP_OPEN_COUNT", 0);
		popupOpenCount++;
		PlayerPrefs.SetInt ("REMOVE_AD_POPUP_OPEN_COUNT", popupOpenCount);

		// Opens 1 to 3 use package 14, 4 to 6 use 15, and 7 or more use 16; for example the fifth
		// opening stores a count of 5 and picks 15.
		if (popupOpenCount < 4)
			packageIndex = 14;
		else if (popupOpenCount < 7)
			packageIndex = 15;
		else
			packageIndex = 16;

		SetPackageData(packageIndex);

		var packageInfo = MonoSingleton<ServerDataTable>.Instance.GetPackageData (packageIndex);

		// Without server package data the price text is left unchanged, though SetPackageData has
		// already set the image and description.
		if(packageInfo == null)
		{
			return;
		}

        textRatedPrice.text = "US $ " + packageInfo.price.ToString();       // 패키지서버에 저장된 가격 정보
        
        // 만약 스토어 알람 가격정보가 있다면
        Product product = MonoSingleton<IAPManager>.Instance.GetProduct(packageOrderIndex);
        if (product != null)
            textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
    }

	/// <summary>
	/// Maps the server package to its store product, image and description: 14, 15 and 16 give 23,
	/// 24 and 25 and show character image 0, 1 or 2. Any other index leaves packageOrderIndex at -1
	/// with every image hidden. The loop needs at least three entries in characterImagObj.
	/// </summary>
	void SetPackageData(int packageIndex)
	{
		for(int i=0; i<3;i++)
		{
			characterImagObj [i].SetActive (false);	
		}

		switch(packageIndex)
		{
		case 14:
			purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.ADRemove;
			itemEarnedBy = AppEventManager.ItemEarnedBy.ADRemove;
			packageOrderIndex = 23;

			characterImagObj [0].SetActive (true);
			MonoSingleton<ServerDataTable>.Instance.SetLangValue (textDesc, "Popup_RemoveAd_Desc_1");
			break;
		case 15:
			purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.ADRemove;
			itemEarnedBy = AppEventManager.ItemEarnedBy.ADRemove;
			packageOrderIndex = 24;

			characterImagObj [1].SetActive (true);
			MonoSingleton<ServerDataTable>.Instance.SetLangValue (textDesc, "Popup_RemoveAd_Desc_2");
			break;
		case 16:
			purchaseTypeOfPopup = AppEventManager.PurchaseTypeOfPopup.ADRemove;
			itemEarnedBy = AppEventManager.ItemEarnedBy.ADRemove;
			packageOrderIndex = 25;

			characterImagObj [2].SetActive (true);
			MonoSingleton<ServerDataTable>.Instance.SetLangValue (textDesc, "Popup_RemoveAd_Desc_3");
			break;

		default:
			itemEarnedBy = AppEventManager.ItemEarnedBy.Other_Reward;
			break;
		}
	}

	public void OnPressPackagePurchaseButton()
	{
		// BuyProduct reports whether a purchase started; the loading screen then stays up until
		// the success reply or the failure callback hides it.
		if(MonoSingleton<IAPManager>.Instance.BuyProduct(packageOrderIndex,
				OnPackagePurchaseSuccess, OnPackagePurchaseFailed))
		{
			
			MonoSingleton<UIManager>.Instance.ShowLoading();
		}
		else
		{
			MonoSingleton<UIManager>.Instance.HideLoading();
		}
	}

	public void OnPackagePurchaseSuccess(PurchaseEventArgs e = null)
	{
		purchaseEvent = e;

		// The store receipt is copied into the server request, and lid names the server package,
		// not the store product.
		ReqPacketControlBuyPackage req = new ReqPacketControlBuyPackage();
		IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, req);
		req.lid = packageIndex;

		NetRequestControl.RequestBuyPackage(req, WaitNetworkPurchasePackage);
	}

	public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		// Any missing part of the reply counts as a failed purchase and shows an error popup
		// without changing player data.
		if(res == null || res.IsError() || res.m_BUY_PACKAGE == null 
				|| res.m_BUY_PACKAGE.myinfo == null || res.m_BUY_PACKAGE.cs == null)
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);	// 코인 새로고침 실패.
			MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonInfo, 
					"Error", "Purchase error");

			return;
		}

		// 아직 서버에서 "success" 안줌.
		
		int currentCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
		MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin); // 서버데이터
		
		int difference = MonoSingleton<PlayerDataManager>.Instance.Coin - currentCoin;
		
		// Level number for the events is the current map's gid in the game scene and -1 elsewhere.
		int levelNo = MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game ? MapData.main.gid : -1;
		
		MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(levelNo, currentCoin, 
				difference, 0, GetPackagePriceDollar());
		
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(levelNo, currentCoin, difference, 
				0, GetPackagePriceDollar());
		
		MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(levelNo, currentCoin, difference,
				MonoSingleton<PlayerDataManager>.Instance.Coin, this.itemEarnedBy);
		
		// Reads pay_cnt from the player info held before the reply replaces it below, so 0 marks
		// the player's first purchase.
		if(MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 0)    // 서버주의
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(levelNo, currentCoin, 
					difference, 0, GetPackagePriceDollar(), this.packageOrderIndex);
		}
		
		// Elapsed time is whole seconds since the funnel start time kept in
		// AppEventManager.m_TempBox.
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(purchaseTypeOfPopup, 
				currentCoin, 0, GetPackagePriceDollar(),(int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
		
		MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;

		if(res.m_BUY_PACKAGE.myinfo.pay_cnt == 1)
			MonoSingleton<ContentsEventManager>.Instance.SetCohortSaleInfo(res.m_BUY_PACKAGE.cs);
		
		// Each item in the reply is granted to the player and collected for the reward popup,
		// which opens only when there is at least one item.
		RewardItemData[] itemArray = new RewardItemData[res.m_BUY_PACKAGE.item.Length];
		
		for(int i=0; i<itemArray.Length; ++i)
		{
			itemArray[i] = new RewardItemData();
			
			itemArray[i].item_index = (ServerItemIndex)res.m_BUY_PACKAGE.item[i].r_idx;
			itemArray[i].value = res.m_BUY_PACKAGE.item[i].r_cnt;
			
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(itemArray[i].item_index, itemArray[i].value,
			                                                           AppEventManager.ItemEarnedBy.ADRemove);
		}
		
		// Calls the base close directly, not through this class's OnEventClose override.
		OnEnventCloseOnly();
		
		if(itemArray.Length > 0)
		{
			PopupRewardItems popup =  MonoSingleton<PopupManager>.Instance.Open(
					PopupType.PopupRewardItems, true) as PopupRewardItems;
			
			if(popup)
			{
				popup.SetData(itemArray);
			}
		}
	}
	
	public void OnPackagePurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		
		// A cancel by the player only hides the loading screen; any other reason opens the failure
		// popup.
		if (reason != PurchaseFailureReason.UserCancelled)
		{
			MonoSingleton<PopupManager>.Instance.Open(
					PopupType.PopupInAppPurchaseFailed, true);
		}
	}

	// 패키지 비용 가져오기 실패시 0 리턴
	private float GetPackagePriceDollar()
	{
		PacketDataSpecPackage packageInfo = MonoSingleton<ServerDataTable>.Instance.GetPackageData(packageIndex);
		
		if(packageInfo == null)
		{
			return 0;
		}
		
		return packageInfo.price;
	}

	public void OnEnventCloseOnly()
	{
		base.OnEventClose ();
	}

	public override void OnEventClose()
	{
		base.OnEventClose();
	}
}
