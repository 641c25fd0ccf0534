/*
 * Shows the season event shop: five bundles whose prices and up to three reward icons come from
 * the current season event data. Buying checks coins and coupons locally, then sends the chosen
 * store entry's sid to the server. OnPressPurchaseButton saves the chosen index in sendOrderIndex
 * before the request so the callback finds the same store entry again. The callback logs the
 * spend, writes the server's coin and coupon totals back, grants each returned reward and opens a
 * reward popup. The coin and coupon menu layers are shown while the popup is enabled and hidden
 * when it is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;


public class PopupShopEvent : Popup {
	public GameObject rewardItemPrefab;

	public List<GameObject>	listItem = new List<GameObject>();

	//유료 
	public List<GameObject> listPayerButtonObj = new List<GameObject>();
	//가격(유료)
	public List<Text>		listPayerPriceText = new List<Text>();
	//비유료
	public List<GameObject> listNonPayerButtonObj = new List<GameObject>();
	//가격(비유료) 골드
	public List<Text>		listNonPayerGoldPriceText = new List<Text>();
	//가격(비유료) 쿠폰
	public List<Text>		listNonPayerCouponPriceText = new List<Text>();

	/// <summary>
	/// Static, so it outlives this popup instance; OnDestroy sets it back to false.
	/// </summary>
	public static bool IsBuyCoinTutorial = false;//코인구매튜토리얼 체크

	public static bool isNewUser = false;

	[Header("Ad")]
	public AdRewardButton adRewardButton;
	public GameObject PrefabGetCoinEffect1;
	public GameObject PrefabGetCoinEffect2;
	
	#region "PopupShopEvent"
	public override void OnEnable()
	{
		base.OnEnable();
		// OnEnable runs before Start on first activation, so on first open Start shows the
		// currency layers at once and this coroutine shows them again 0.3 s later.
		StartCoroutine(OnEnableCoroutine());
	}

	public IEnumerator OnEnableCoroutine()
	{
		// If the GameObject is deactivated during this wait, Unity stops the coroutine, so the
		// layers that OnDisable hid are not shown again.
		yield return new WaitForSeconds(0.3f);

		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
		MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position2);
	}
	
	
	public void OnDisable()
	{
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
		MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
	}

	public override void Start()
	{
		base.Start();
		InitViewMain();

		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
		MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position2);

	}

	/// <summary>
	/// Fills the five bundle slots once from the season event data. bundleIndex advances in step
	/// with i, so both address the same slot and store_info entry. Each list and store_info need at
	/// least five entries or the indexing throws.
	/// </summary>
	private void InitViewMain()
	{
		int	bundleIndex = 0;
		PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

		for(int i=0; i<5; ++i)
		{
			GameObject obj = listItem [bundleIndex];

			// A user_tier above 1 shows the payer button and hides the non-payer one; tier 1 or
			// lower does the opposite.
			if (data.event_info.user_tier > 1)
			{
				listPayerButtonObj [bundleIndex].gameObject.SetActive (true);
				listNonPayerButtonObj [bundleIndex].gameObject.SetActive (false);
			}
			else 
			{
				listPayerButtonObj [bundleIndex].gameObject.SetActive (false);
				listNonPayerButtonObj [bundleIndex].gameObject.SetActive (true);
			}


			listPayerPriceText [bundleIndex].text = data.event_info.store_info[i].price_coupon.ToString ();
			listNonPayerGoldPriceText [bundleIndex].text = data.event_info.store_info[i].price_coin.ToString ();
			listNonPayerCouponPriceText [bundleIndex].text = data.event_info.store_info[i].price_coupon.ToString ();

			// The three iid/amount pairs are copied into arrays so the loop below treats each
			// reward slot alike; an iid of 0 or below leaves that slot without an icon.
			int[] iid = new int[3];
			int[] amount = new int[3];
			iid[0] = data.event_info.store_info [i].iid_1;
			iid[1] = data.event_info.store_info [i].iid_2;
			iid[2] = data.event_info.store_info [i].iid_3;

			amount[0] = data.event_info.store_info [i].amount_1;
			amount[1] = data.event_info.store_info [i].amount_2;
			amount[2] = data.event_info.store_info [i].amount_3;

			GridLayoutGroup gridLayout = obj.GetComponentInChildren<GridLayoutGroup> ();

			for (int j = 0; j < 3; ++j) 
			{
				if (iid[j] > 0) 
				{
					
					GameObject item = Instantiate (rewardItemPrefab);
					item.gameObject.SetActive (true);
					// Parenting to the grid's transform lets the GridLayoutGroup place the icon.
					item.transform.SetParent (gridLayout.transform);
					item.transform.Find("IconImage").GetComponent<Image> ().sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite ((ServerItemIndex)iid[j], true);
					item.transform.localPosition = Vector3.zero;

					// Only bundles 3 and 4 get icons scaled to 1.2, and for iid 1 they show the
					// coin reward sprite instead of the server item sprite.
					if (i >= 3 && i <= 4) 
					{
						item.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);

						if (iid [j] == 1) 
						{
							item.transform.Find ("IconImage").GetComponent<Image> ().sprite =  MonoSingleton<UIManager>.Instance.SpriteRewardCoins;
						}
					}
					else 
					{
						item.transform.localScale = Vector3.one;
					}

					if (iid [j] == 15) 
					{
						// Integer division drops partial hours: 7200 shows 2h and 5400 shows 1h.
						item.GetComponentInChildren<Text> ().text = amount[j] / 3600 + "h";
					}
					else 
					{
						item.GetComponentInChildren<Text> ().text = "x" + amount[j];
					}
				} 
			}

			bundleIndex++;
		}
	}

	/// <summary>
	/// Holds the chosen store index plus one; the callback subtracts one, so the default of 1
	/// points at entry 0.
	/// </summary>
	int sendOrderIndex = 1;
	public void OnPressPurchaseButton(int orderIndex)
	{
		PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

		// Coins are checked before coupons; a shortfall in either opens the same season pack popup
		// and sends no request.
		if(MonoSingleton<PlayerDataManager>.Instance.Coin < data.event_info.store_info[orderIndex].price_coin )
		{
			var tempPopup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
			if(tempPopup)
				tempPopup.SetPopup(1);

			return;
		}

		if(MonoSingleton<PlayerDataManager>.Instance.Coupon < data.event_info.store_info[orderIndex].price_coupon )
		{
			var tempPopup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
			if(tempPopup)
				tempPopup.SetPopup(1);

			return;
		}

		MonoSingleton<UIManager>.Instance.ShowLoading();
		this.sendOrderIndex = orderIndex+1;
		NetRequestExchangeCoupon.Request(data.event_info.store_info[orderIndex].sid, waitNetworkClaim);
	}

	/// <summary>
	/// Only a non-null reply with exchange data, a reward list and no error is applied; otherwise
	/// the loading indicator is hidden and nothing else happens.
	/// </summary>
	private void waitNetworkClaim(ResPacketExchangeCoupon res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		if (res!=null && res.m_EVENT_EXCHANGE_COUPON != null && res.m_EVENT_EXCHANGE_COUPON.reward_info != null && !res.IsError())
		{
			// Prices are read again from the event data when the reply arrives, using the index
			// saved before the request.
			PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

			int orginCoinPrice = data.event_info.store_info[this.sendOrderIndex-1].price_coin;
			int orginCouponPrice = data.event_info.store_info[this.sendOrderIndex-1].price_coupon;

			//구매로그
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinConsumed(
				3, 
				MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo, 
				MonoSingleton<PlayerDataManager>.Instance.Coin,
				res.m_EVENT_EXCHANGE_COUPON.myinfo.coin, 
				AppEventManager.CoinCategory.BlackFridayShop,
				"Black Friday Spin : " + data.event_info.store_info[this.sendOrderIndex-1].sid,
				-1
			);
			// The spend log above runs first so it still reads the pre-exchange coin balance next
			// to the server's new total.
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_EVENT_EXCHANGE_COUPON.myinfo.coin);
			// One chained assignment sets both the player's coupon count and the event data's copy
			// to the server value.
			MonoSingleton<PlayerDataManager>.Instance.Coupon = data.event_info.user_coupon = res.m_EVENT_EXCHANGE_COUPON.user_coupon;

			//상품구매 로그
			MonoSingleton<AppEventManager>.Instance.SendAppEventBlackFridayShop(data.event_info.store_info[this.sendOrderIndex-1].sid,
				orginCouponPrice, orginCoinPrice);


			//보상지급 로그
			RewardItemData[] items = new RewardItemData[res.m_EVENT_EXCHANGE_COUPON.reward_info.Length];
			// Each reward is granted here and also collected, so the popup shows the same list
			// that was granted.
			for (int i = 0; i < items.Length; ++i)
			{
				items[i] = new RewardItemData();
				items[i].item_index = (ServerItemIndex)res.m_EVENT_EXCHANGE_COUPON.reward_info[i].iid;
				items[i].value = res.m_EVENT_EXCHANGE_COUPON.reward_info[i].count;
				MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(items[i].item_index, items[i].value, AppEventManager.ItemEarnedBy.Black_Friday_Shop, -1);
			}


			// An empty reward list grants nothing and opens no popup.
			if (items.Length > 0)
			{
				PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
				if (popupRewardItems)
					popupRewardItems.SetData(items);
			}

			
		}

	}

	public void OnPurchaseSuccess(PurchaseEventArgs e = null){
		this.purchaseEvent = e;
	}

	PurchaseEventArgs purchaseEvent;

	public void OnPurchaseFailed(PurchaseFailureReason reason = PurchaseFailureReason.Unknown){
		MonoSingleton<UIManager> .Instance.HideLoading ();
	}

	public override void OnEventClose () 
	{
		base.OnEventClose ();
	}


	ResPacketIAPPurchase TempResPacket;

	#endregion "PopupShopEvent"

	/// <summary>
	/// Clears the static tutorial flag so a later popup instance starts without it.
	/// </summary>
	void OnDestroy()
	{
		IsBuyCoinTutorial = false;
	}

}
