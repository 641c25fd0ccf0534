/*
 * Shows the life shop: buying the missing lives with coins, claiming a free refill, asking for or
 * sending lives, and logging in to Facebook. Start works out three flags (logged in, free refill
 * available, lives full), registers each of the eight layouts through SetLayout, then picks one by
 * packing the flags into a number. Both buy paths read the item and price that SetPopup picks for
 * the number of missing lives. A successful reply adds lives, plays an effect, then closes through
 * OnEventClose, which may open a cross-promotion and report an unfinished ad funnel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupShopLife : Popup, IAppEventAdWatchingFunnel
{
	/// <summary>
	/// Last ad funnel step reached; Start resets it to None, and OnEventClose reports it unless it
	/// is None or Completed.
	/// </summary>
	private AppEventManager.AdCompletedStepReached adCompletedStepReached;

	public GameObject	buttonBuyFree;              //하트 무료구매 버튼
	private PacketDataSpecItemData	currentBuySpecItemData;
	private string[]	friendsID;

	private bool isLogin;
	private bool isFreeLife;
	private bool isFullLife;

	[Header("Effect")]
	public GameObject	ObjIdleLife;
	public GameObject	ObjEffLife;

	private int		needNumOfCoin;
	private int		needNumOfLife;
	public Text		textDescription;
	public Text 	textHeartRemainTime;
	public Text		textNeedNumOfCoin;
	public Text		textNeedNumOfCoinFree;
	public Text[]	textNeedNumOfLife;
	public Text     textRemainTimeHeader;

	/// <summary>
	/// Values are used as indexes into layoutObjects in SetLayout.
	/// </summary>
	private enum LayoutObjectType
	{
		Login,
		AskLife,
		SendLife,
		FreeLife,
		BuyLife,
		Explanation,
		FullLife,
		NotFullLife
	}

	public void SendAppEventAdWatchingFunnel(int beforeLife, AppEventManager.AdCompletedStepReached step)
	{
		adCompletedStepReached = step;
		// The int cast truncates the time since the shared funnel timestamp to whole seconds, e.g.
		// 12.8 s becomes 12.
		MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel(step, (int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds,
			beforeLife, MonoSingleton<PlayerDataManager>.Instance.Coin,
			AdRewardType.Life, 1, AppEventManager.AdAccessedBy.Life_Icon_from_Lobby);
	}

	public void SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached step)
	{
		adCompletedStepReached = step;
	}

	#region "PopupShopHeart"
	public override void Start()
	{
		base.Start();
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);

		isLogin = isFreeLife = isFullLife = false;
		if (MonoSingleton<FacebookManager>.Instance.IsLogin)
		{
			isLogin = true;
		}
		// The free refill applies only when the flag allows it and no lives remain; it also starts
		// the BuyLife tutorial blocker and hides the coin layer shown just above.
		if (MonoSingleton<PlayerDataManager>.Instance.CheckedCanGetFreeLife && MonoSingleton<PlayerDataManager>.Instance.LifeCount == 0)
		{
			isFreeLife = true;
			MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.BuyLife, null);
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
		}
		// Only a count equal to the maximum counts as full.
		if (MonoSingleton<PlayerDataManager>.Instance.LifeCount == MonoSingleton<PlayerDataManager>.Instance.MaxLifeCount)
		{
			isFullLife = true;
		}

		// Layouts are registered before one is chosen.
		SetLayout();
		ChangeLayout(isLogin, isFreeLife, isFullLife);

		ObjEffLife.SetActive(false);

		SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.None);
	}

	private void LateUpdate()
	{
		int remainSec = MonoSingleton<PlayerDataManager>.Instance.GetLifeRemainTimeSec();
		// Minutes are not capped at 59: 125 s shows 02:05 and 3700 s shows 61:40.
		textHeartRemainTime.text = string.Format("{0:00}:{1:00}", remainSec / 60, remainSec % 60);

		// The number keys 0 to 7 force the eight layouts in the same order as the packed value
		// built in ChangeLayout(bool, bool, bool).
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			ChangeLayout(LayoutType.Logout_NoFreeLife_NotFullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			ChangeLayout(LayoutType.Logout_NoFreeLife_FullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			ChangeLayout(LayoutType.Logout_FreeLife_NotFullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			ChangeLayout(LayoutType.Logout_FreeLife_FullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			ChangeLayout(LayoutType.Login_NoFreeLife_NotFullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			ChangeLayout(LayoutType.Login_NoFreeLife_FullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			ChangeLayout(LayoutType.Login_FreeLife_NotFullLife);
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			ChangeLayout(LayoutType.Login_FreeLife_FullLife);
		}
	}

	public void SetPopup()
	{
		// The number of missing lives decides which shop item is offered; e.g. a maximum of 5 with
		// 2 left gives 3.
		needNumOfLife = MonoSingleton<PlayerDataManager>.Instance.MaxLifeCount - MonoSingleton<PlayerDataManager>.Instance.LifeCount;

		foreach (PacketDataSpecItemData data in MonoSingleton<ServerDataTable>.Instance.m_dicTableItemShop.Values)
		{
			// Only entries with item_type 1, use 1 and a normal_cnt equal to the missing lives
			// match. If several match, the last one enumerated wins; if none match, the labels,
			// needNumOfCoin and currentBuySpecItemData keep their previous values.
			if (data.item_type == 1 && data.use == 1 && needNumOfLife == data.normal_cnt)
			{
				for (int i = 0; i < textNeedNumOfLife.Length; ++i)
				{
					textNeedNumOfLife[i].text = data.item_name;
				}
				needNumOfCoin = data.normal_price;
				textNeedNumOfCoin.text = data.normal_price.ToString();
				textNeedNumOfCoinFree.text = data.normal_price.ToString();
				// The description key is built from the count, e.g. normal_cnt 3 gives
				// Popup_LifeStore_ItemLife3.
				MonoSingleton<ServerDataTable>.Instance.SetLangValue(textDescription, "Popup_LifeStore_ItemLife" + data.normal_cnt);

				currentBuySpecItemData = data;
			}
		}

		MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(textRemainTimeHeader, "Popup_LifeStore_CountDown");
	}

	#region "OnPressButton"

	public void OnPressPurchaseButton()
	{
		//-----------------코인연결---------------------
		//코인구매

		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			return;
		}

		// On a coin shortfall, life is recorded as the coin category and the automatic popup as
		// the access path in the shared temp box before the coin shop opens; no request is sent.
		if (MonoSingleton<PlayerDataManager>.Instance.Coin - needNumOfCoin < 0)
		{
			AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Life;
			AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.Coin_Store_Automatic_Popup;

			MonoSingleton<PopupManager>.Instance.OpenPopupShopCoin();
			return;
		}

		// Without a matched item, nothing is sent and no loading indicator is shown.
		if (currentBuySpecItemData != null)
		{
			ReqPacketBuyItem req = new ReqPacketBuyItem();
			req.gid = MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo;
			req.target_id = currentBuySpecItemData.iid;
			req.target_type = currentBuySpecItemData.item_type;
			MonoSingleton<UIManager>.Instance.ShowLoading();
			NetRequestBuyItem.Request(req, WaitNetworkBuyItem);
		}
	}

	///
	/// Network
	///
	public void WaitNetworkBuyItem(ResPacketBuyItem res)
	{
		// currentBuySpecItemData is checked here too, because the logs below read its price and
		// iid.
		if (res != null && currentBuySpecItemData != null && res.m_EXCHANGE_ITEM != null && res.m_EXCHANGE_ITEM.myinfo != null && !res.IsError())
		{
			// Read before SetCoin so the life purchase log gets the pre-purchase balance.
			int beforeCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinConsumed(
				currentBuySpecItemData.normal_price, 
				-1, 
				MonoSingleton<PlayerDataManager>.Instance.Coin, 
				res.m_EXCHANGE_ITEM.myinfo.coin, 
				AppEventManager.CoinCategory.Life, 
				string.Format("Life Pack : {0} Lives", needNumOfLife), 
				currentBuySpecItemData.iid
			);
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_EXCHANGE_ITEM.myinfo.coin);

			MonoSingleton<PlayerDataManager>.Instance.IncreaseLife(needNumOfLife, AppEventManager.ItemEarnedBy.Purchased_with_Coins, false);
			MonoSingleton<AppEventManager>.Instance.SendAppEventLifePurchased(needNumOfLife, beforeCoin, currentBuySpecItemData.normal_price, MonoSingleton<PlayerDataManager>.Instance.lastPlayedLevel);
			UIManager.TuneLogUsedCoin(currentBuySpecItemData.normal_price);

			// Started on UIManager rather than on this popup, so the effect does not depend on
			// this GameObject staying active; after its wait it checks this != null.
			MonoSingleton<UIManager>.Instance.StartCoroutine(processEffGetLife());
		}
		else
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed);
		}
		// The loading indicator is hidden on both success and failure.
		MonoSingleton<UIManager>.Instance.HideLoading();
	}


	public void OnPressRequestLifeButton()
	{
		// Without a Facebook login, asking for lives opens the login prompt instead of the request
		// popup.
		if (!MonoSingleton<FacebookManager>.Instance.IsLogin)
		{
			PopupFacebookLogin popupFacebookLogin = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInductFacebookLogin) as PopupFacebookLogin;
			popupFacebookLogin.SetPopup(false, AppEventManager.FacebookLoginFromWhere.Auto_Popup__x__No_More_Lives);
		}
		else
		{
			PopupRequest popupRequest = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRequest) as PopupRequest;
			popupRequest.SetPopup(PopupRequest.RequestType.RequestLife, -1);
		}
	}

	public void OnPressSendLifeButton()
	{
		PopupRequest popupRequest = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRequest) as PopupRequest;
		popupRequest.SetPopup(PopupRequest.RequestType.SendLife, -1);
	}

	public override void OnEventClose()
	{
		base.OnEventClose();

		//cross promotion
		if (!MonoSingleton<PlayerDataManager>.Instance.CheckedCanGetFreeLife)
		{
			var cross_promotion = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupDorteriaCrossPromotion) as PopupCrossPromotion;
			if (cross_promotion != null)
				cross_promotion.SetPopup(PopupCrossPromotion.CrossPromotionType.FF);
		}

		// A funnel that reached a step but did not complete is reported on close with the current
		// life count.
		if (adCompletedStepReached != AppEventManager.AdCompletedStepReached.None
			&& adCompletedStepReached != AppEventManager.AdCompletedStepReached.Completed)
		{
			SendAppEventAdWatchingFunnel(MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached);
		}
	}

	private void OnNetworkCompleteRequestLife(ResPacketGiftSend res)
	{
		if (res.m_GIFT_SEND.result == "fail")
		{
			return;
		}
		for (int i = 0; i < res.m_GIFT_SEND.s_uid.Count; i++)
		{
		}
	}

	public void OnPressButtonLogin()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);

		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			return;
		}

		// The popup closes before the login call starts, so the close-time checks run first.
		OnEventClose();
		MonoSingleton<UIManager>.Instance.ShowLoading();
		MonoSingleton<FacebookManager>.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.Heart_Request_Popup);

	}

	public void OnPressBuyFree()
	{
		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			return;
		}

		// Without a matched item, the free claim does nothing.
		if (currentBuySpecItemData == null) { return; }

		ReqPacketBuyItem req = new ReqPacketBuyItem();
		req.gid = MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo;
		req.target_id = currentBuySpecItemData.iid;
		req.target_type = currentBuySpecItemData.item_type;
		// Same request as the coin purchase, with free set to 1.
		req.free = 1;
		MonoSingleton<UIManager>.Instance.ShowLoading();
		NetRequestBuyItem.Request(req, WaitNetworkBuyFreeItem);
	}

	public void WaitNetworkBuyFreeItem(ResPacketBuyItem res)
	{
		if (res != null && !res.IsError() && res.m_EXCHANGE_ITEM != null && res.m_EXCHANGE_ITEM.myinfo != null)
		{
			// After this flag is cleared, Start's free-refill branch no longer applies, and the
			// OnEventClose call at the end of the effect opens the cross-promotion.
			MonoSingleton<PlayerDataManager>.Instance.CheckedCanGetFreeLife = false;
			MonoSingleton<PlayerDataManager>.Instance.IncreaseLife(needNumOfLife, AppEventManager.ItemEarnedBy.Free_Replenish__x__First_Time_No_More_Lives, false);
			// Unlike the coin path, this effect coroutine runs on this popup.
			StartCoroutine(processEffGetLife());
		}
		else
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed);
		}
		MonoSingleton<UIManager>.Instance.HideLoading();
	}

	private IEnumerator processEffGetLife()
	{
		ObjIdleLife.SetActive(false);
		ObjEffLife.SetActive(true);

		// Waits for the life effect to play; the this != null check then skips the rest if the
		// popup has been destroyed.
		yield return new WaitForSeconds(2.167f);

		if (this != null)
		{
			MonoSingleton<UIOverlayEffectManager>.Instance.ShowGetRewardEffect(ServerItemIndex.Life, null, 0.0f);
			ObjIdleLife.SetActive(true);
			ObjEffLife.SetActive(false);
			// Closing here ends both buy flows.
			OnEventClose();
		}
	}

	#endregion

	#region "Change Layout"

	/// <summary>
	/// Packs the flags as login×4 + free×2 + full×1 and casts that value plus one to LayoutType;
	/// e.g. logged in, free refill, not full gives 4+2+0 = 6, cast as 7.
	/// </summary>
	private void ChangeLayout(bool isLogin, bool isFreeLife, bool isFullLife)
	{
		int loginBit = isLogin ? 1 : 0;
		int freeLifeBit = isFreeLife ? 1 : 0;
		int fullLifeBit = isFullLife ? 1 : 0;
		int ret = (loginBit << 2) + (freeLifeBit << 1) + fullLifeBit;
		ChangeLayout((LayoutType)(ret + 1));
	}

	/// <summary>
	/// Registers which layout objects each of the eight layouts uses, and with which values.
	/// Logged-out layouts pair Login with BuyLife or FreeLife, and logged-in ones pair AskLife and
	/// SendLife with them. Full-life layouts drop the buy or free button and add FullLife.
	/// </summary>
	private void SetLayout()
	{
		SetLayout(LayoutType.Logout_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.Explanation], explanationPosScale1);
		SetLayout(LayoutType.Logout_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.Login], posScale1);
		SetLayout(LayoutType.Logout_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.BuyLife], posScale2);
		SetLayout(LayoutType.Logout_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.NotFullLife], Vector4.zero);
		SetLayout(LayoutType.Logout_NoFreeLife_FullLife, layoutObjects[(int)LayoutObjectType.Login], posScale3);
		SetLayout(LayoutType.Logout_NoFreeLife_FullLife, layoutObjects[(int)LayoutObjectType.FullLife], Vector4.zero);
		SetLayout(LayoutType.Logout_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.Explanation], explanationPosScale1);
		SetLayout(LayoutType.Logout_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.Login], posScale1);
		SetLayout(LayoutType.Logout_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.FreeLife], posScale2);
		SetLayout(LayoutType.Logout_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.NotFullLife], Vector4.zero);
		SetLayout(LayoutType.Logout_FreeLife_FullLife, layoutObjects[(int)LayoutObjectType.Login], posScale3);
		SetLayout(LayoutType.Logout_FreeLife_FullLife, layoutObjects[(int)LayoutObjectType.FullLife], Vector4.zero);


		SetLayout(LayoutType.Login_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.Explanation], explanationPosScale2);
		SetLayout(LayoutType.Login_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.AskLife], posScale4);
		SetLayout(LayoutType.Login_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.SendLife], posScale5);
		SetLayout(LayoutType.Login_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.BuyLife], posScale6);
		SetLayout(LayoutType.Login_NoFreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.NotFullLife], Vector4.zero);
		SetLayout(LayoutType.Login_NoFreeLife_FullLife, layoutObjects[(int)LayoutObjectType.AskLife], posScale1);
		SetLayout(LayoutType.Login_NoFreeLife_FullLife, layoutObjects[(int)LayoutObjectType.SendLife], posScale2);
		SetLayout(LayoutType.Login_NoFreeLife_FullLife, layoutObjects[(int)LayoutObjectType.FullLife], Vector4.zero);
		SetLayout(LayoutType.Login_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.Explanation], explanationPosScale2);
		SetLayout(LayoutType.Login_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.AskLife], posScale4);
		SetLayout(LayoutType.Login_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.SendLife], posScale5);
		SetLayout(LayoutType.Login_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.FreeLife], posScale6);
		SetLayout(LayoutType.Login_FreeLife_NotFullLife, layoutObjects[(int)LayoutObjectType.NotFullLife], Vector4.zero);
		SetLayout(LayoutType.Login_FreeLife_FullLife, layoutObjects[(int)LayoutObjectType.AskLife], posScale1);
		SetLayout(LayoutType.Login_FreeLife_FullLife, layoutObjects[(int)LayoutObjectType.SendLife], posScale2);
		SetLayout(LayoutType.Login_FreeLife_FullLife, layoutObjects[(int)LayoutObjectType.FullLife], Vector4.zero);
	}

	/// <summary>
	/// The two explanation values differ only in the second component: -74.8 for the logged-out
	/// layouts and -52.0 for the logged-in ones.
	/// </summary>
	private readonly Vector4 explanationPosScale1 = new Vector4(-0.7f, -74.8f, 470.0f, 178.0f);
	private readonly Vector4 explanationPosScale2 = new Vector4(-0.7f, -52.0f, 470.0f, 178.0f);
	/// <summary>
	/// posScale1 and posScale2 differ only in the sign of the first component (-115 and 115), as do
	/// posScale4 and posScale5; posScale3 and posScale6 use 0 there.
	/// </summary>
	private readonly Vector4 posScale1 = new Vector4(-115.0f, -239.0f, 230.0f, 96.0f);
	private readonly Vector4 posScale2 = new Vector4(115.0f, -239.0f, 230.0f, 96.0f);
	private readonly Vector4 posScale3 = new Vector4(0.0f, -239.0f, 280.0f, 96.0f);
	private readonly Vector4 posScale4 = new Vector4(-115.0f, -187.0f, 230.0f, 86.0f);
	private readonly Vector4 posScale5 = new Vector4(115.0f, -187.0f, 230.0f, 86.0f);
	private readonly Vector4 posScale6 = new Vector4(0.0f, -278.0f, 280.0f, 86.0f);

	#endregion "Change Layout"

	#endregion "PopupShopHeart"
}
