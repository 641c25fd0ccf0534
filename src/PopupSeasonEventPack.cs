/*
 * Shows a seasonal pack for sale and handles its purchase. SetPopup, or ForceSetOrderIndex for a
 * fixed package, first picks a package index. It maps that index to a store order index, analytics
 * categories and decoration, then fills price, discount and reward slots from the server package
 * table. OnPressButtonBuy hands orderIndex to IAPManager. On success the receipt goes to the
 * server, and WaitNetworkPurchasePackage applies the returned coins, coupons, player info and
 * items, sends analytics, and plays a coin effect whose callback closes the popup and lists the
 * rewards. The fields set during setup are read by every later purchase and analytics step, so a
 * layout method must run before the buy button is pressed.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Derives from Popup for opening, closing and PopupOpenDateTime, and supplies the purchase funnel
/// interface through SendAppEventPurchaseFunnel.
/// </summary>
public class PopupSeasonEventPack : Popup, IAppEventPurchaseFunnel
{
	/// <summary>
	/// SetDeco keeps at most one of these three decoration objects active.
	/// </summary>
	public GameObject decoBlackFriday;

	public GameObject decoChristmas;

	public GameObject decoValentine;

	/// <summary>
	/// Indexed by SetChristmasCharacters: coupon packs use entry 0, sales packs entry 1 and the
	/// NewYear pack entry 2.
	/// </summary>
	public GameObject[] christmasCharacters;

	/// <summary>
	/// Store order index passed to IAPManager.GetProduct and BuyProduct. It stays -1 until a
	/// package case assigns it, and the default branch of SetSeasonData does not change it.
	/// </summary>
	private int orderIndex = -1;

	/// <summary>
	/// Reward rows of the selected package; row j feeds slot j of spriteRewards and
	/// textRewardCount.
	/// </summary>
	private PacketDataSepcPackageItemList[] ListReward;

	/// <summary>
	/// Package table row for packageIndex; replaced by each layout method, and its sp_idx is sent
	/// as lid when buying.
	/// </summary>
	private PacketDataSpecPackage packageData = new PacketDataSpecPackage();

	/// <summary>
	/// Key into the package table. SetSeasonData resets it to 9 before reading sale info, so 9 is
	/// used whenever the requested sale info is absent.
	/// </summary>
	private int packageIndex = 9;

	public GameObject ObjReward;

	/// <summary>
	/// spriteBgs[0] is switched on at the end of every layout; spriteBgs[1] follows the slot count
	/// rule.
	/// </summary>
	public Image[] spriteBgs = new Image[2];

	/// <summary>
	/// Four reward slots. The parent of each Image is the object that gets shown, hidden and
	/// scaled.
	/// </summary>
	public Image[] spriteRewards = new Image[4];

	/// <summary>
	/// Shares its index with spriteRewards, one count label per slot.
	/// </summary>
	public Text[] textRewardCount = new Text[4];

	/// <summary>
	/// Funnel progress. A layout method sets it to PopupOpened and a confirmed server purchase sets
	/// it to Purchased. OnEventClose reports it unless it is Purchased.
	/// </summary>
	private AppEventManager.PurchaseReachedStep purchaseReachedStep = AppEventManager.PurchaseReachedStep.None;

	public Text textRatedPrice;

	public Text discontRateText;

	public Text TextTitle;

	public Image ImageSeasonEventCharacter;

	public Text TextRemainTime;

	/// <summary>
	/// These three analytics categories start at Halloween and are overwritten by each package
	/// case. The default case changes only purchaseTypeForEvent, to Others.
	/// </summary>
	private AppEventManager.PurchaseTypeOfPopup purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Halloween;

	private AppEventManager.CoinPurchasedProductType coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Halloween;

	private AppEventManager.ItemEarnedBy itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Halloween;

	/// <summary>
	/// Assigned only by packages 30 to 35; when it is not None, a Christmas score event is sent
	/// after purchase.
	/// </summary>
	private AppEventManager.ChristmasPlayerCouponScoreType christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.None;

	/// <summary>
	/// Args from the last store success callback; OnPurchaseSuccess reads its receipt and product
	/// metadata.
	/// </summary>
	private PurchaseEventArgs purchaseEvent;

	/// <summary>
	/// Converted from the event row's Unix end_time; Update compares it with DateTime.UtcNow to
	/// drive the countdown.
	/// </summary>
	private DateTime endDateTime;

	/// <summary>
	/// Null until a purchase response carries items; AfterShowEffect passes it to the reward list
	/// popup.
	/// </summary>
	private RewardItemData[] rewardItemData;

	/// <summary>
	/// Reads the event row at dataIndex and uses sale_info_1 or sale_info_2 according to
	/// saleInfoType; the chosen sp_idx becomes packageIndex. If both sale infos are null it returns
	/// before changing any state. Example: saleInfoType 2 with only sale_info_1 present leaves
	/// packageIndex at 9, so the case with orderIndex 18 is applied.
	/// </summary>
	private void SetSeasonData(int dataIndex, int saleInfoType = 1)
	{
		if (MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.sale_info_1 == null && MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.sale_info_2 == null)
		{
			return;
		}
		packageIndex = 9;
		if (saleInfoType == 1 && MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.sale_info_1 != null)
		{
			packageIndex = MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.sale_info_1.sp_idx;
		}
		if (saleInfoType == 2 && MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.sale_info_2 != null)
		{
			packageIndex = MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.sale_info_2.sp_idx;
		}
		// Set for every row that has at least one sale info, whichever package case follows.
		endDateTime = Utils.UnixTimeStampToDateTime(MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[dataIndex].event_info.end_time);
		// Each case ties a package index to a fixed store orderIndex, analytics categories, title
		// and decoration. For example, package 10 gives orderIndex 19 and package 53 gives
		// orderIndex 67.
		switch (packageIndex)
		{
		// The Halloween case writes its title as plain text instead of a language key and shows
		// the Black Friday decoration.
		case 8:
			TextTitle.text = "Halloween Event";
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[0];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Halloween;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Halloween;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Halloween;
			orderIndex = 1;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		// Packages 9 to 13 differ only in orderIndex, 18 to 22 in the same order.
		case 9:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 18;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 10:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 19;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 11:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 20;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 12:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 21;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 13:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 22;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		// Packages 30 to 35 also set a coupon score type and show christmasCharacters[0].
		// OnEnableCoroutine checks this same range to show the coupon counter.
		case 30:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Coupon_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Coupon;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Coupon;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Coupon;
			orderIndex = 39;
			SetDeco(ServerSeasonEventType.Christmas);
			christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.Christmas_Coupon_1;
			SetChristmasCharacters(0);
			break;
		case 31:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Coupon_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Coupon;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Coupon;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Coupon;
			orderIndex = 40;
			SetDeco(ServerSeasonEventType.Christmas);
			christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.Christmas_Coupon_1_1;
			SetChristmasCharacters(0);
			break;
		case 32:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Coupon_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Coupon;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Coupon;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Coupon;
			orderIndex = 41;
			SetDeco(ServerSeasonEventType.Christmas);
			christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.Christmas_Coupon_2;
			SetChristmasCharacters(0);
			break;
		case 33:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Coupon_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Coupon;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Coupon;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Coupon;
			orderIndex = 42;
			SetDeco(ServerSeasonEventType.Christmas);
			christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.Christmas_Coupon_3;
			SetChristmasCharacters(0);
			break;
		case 34:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Coupon_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Coupon;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Coupon;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Coupon;
			orderIndex = 43;
			SetDeco(ServerSeasonEventType.Christmas);
			christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.Christmas_Coupon_4;
			SetChristmasCharacters(0);
			break;
		case 35:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Coupon_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Coupon;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Coupon;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Coupon;
			orderIndex = 44;
			SetDeco(ServerSeasonEventType.Christmas);
			christmasPlayerCouponScoreType = AppEventManager.ChristmasPlayerCouponScoreType.Christmas_Coupon_5;
			SetChristmasCharacters(0);
			break;
		// Sales packs 36 to 39 leave christmasPlayerCouponScoreType untouched and show character
		// 1.
		case 36:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Sales;
			orderIndex = 45;
			SetDeco(ServerSeasonEventType.Christmas);
			SetChristmasCharacters(1);
			break;
		case 37:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Sales;
			orderIndex = 46;
			SetDeco(ServerSeasonEventType.Christmas);
			SetChristmasCharacters(1);
			break;
		case 38:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Sales;
			orderIndex = 47;
			SetDeco(ServerSeasonEventType.Christmas);
			SetChristmasCharacters(1);
			break;
		case 39:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Christmas_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Christmas_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Christmas_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_Christmas_Sales;
			orderIndex = 48;
			SetDeco(ServerSeasonEventType.Christmas);
			SetChristmasCharacters(1);
			break;
		// The NewYear pack reuses the Christmas decoration but shows character 2.
		case 40:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "NewYear_Special_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_NewYear;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_NewYear;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Season_Event_NewYear;
			orderIndex = 49;
			SetDeco(ServerSeasonEventType.Christmas);
			SetChristmasCharacters(2);
			break;
		// Valentine packs 53 to 58 change neither the season character image nor the Christmas
		// characters.
		case 53:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "ValentineDay_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Valentine_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Valentine_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Event_Pack;
			orderIndex = 67;
			SetDeco(ServerSeasonEventType.Valentine);
			break;
		case 54:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "ValentineDay_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Valentine_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Valentine_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Event_Pack;
			orderIndex = 68;
			SetDeco(ServerSeasonEventType.Valentine);
			break;
		case 55:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "ValentineDay_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Valentine_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Valentine_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Event_Pack;
			orderIndex = 69;
			SetDeco(ServerSeasonEventType.Valentine);
			break;
		case 56:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "ValentineDay_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Valentine_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Valentine_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Event_Pack;
			orderIndex = 70;
			SetDeco(ServerSeasonEventType.Valentine);
			break;
		case 57:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "ValentineDay_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Valentine_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Valentine_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Event_Pack;
			orderIndex = 71;
			SetDeco(ServerSeasonEventType.Valentine);
			break;
		case 58:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "ValentineDay_Sales_Pack");
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Season_Event_Valentine_Sales;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Season_Event_Valentine_Sales;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Event_Pack;
			orderIndex = 72;
			SetDeco(ServerSeasonEventType.Valentine);
			break;
		// Any unlisted index keeps the previous orderIndex, title and decoration; only the funnel
		// category becomes Others.
		default:
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Others;
			break;
		}
	}

	/// <summary>
	/// Turns every entry off first so that only entry index stays on. index must lie inside
	/// christmasCharacters, or the last line throws.
	/// </summary>
	public void SetChristmasCharacters(int index)
	{
		for (int i = 0; i < christmasCharacters.Length; i++)
		{
			christmasCharacters[i].SetActive(false);
		}
		christmasCharacters[index].SetActive(true);
	}

	/// <summary>
	/// Clears all three decorations, then enables the one matching eventType; any other enum value
	/// leaves all three hidden.
	/// </summary>
	public void SetDeco(ServerSeasonEventType eventType)
	{
		decoBlackFriday.SetActive(false);
		decoChristmas.SetActive(false);
		decoValentine.SetActive(false);
		switch (eventType)
		{
		case ServerSeasonEventType.BlackFriday:
			decoBlackFriday.SetActive(true);
			break;
		case ServerSeasonEventType.Christmas:
			decoChristmas.SetActive(true);
			break;
		case ServerSeasonEventType.Valentine:
			decoValentine.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Reports a funnel step with the package's dollar price from GetPriceDollar and the whole
	/// seconds elapsed since PopupOpenDateTime, measured on local time.
	/// </summary>
	public void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step)
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConversionRate(purchaseTypeForEvent, step, beforeCoin, 0, GetPriceDollar(), (int)(DateTime.Now - base.PopupOpenDateTime).TotalSeconds);
	}

	/// <summary>
	/// Refreshes the countdown every frame. Once endDateTime has passed, the text is no longer
	/// written and keeps its last value.
	/// </summary>
	private void Update()
	{
		TimeSpan timeSpan = endDateTime - DateTime.UtcNow;
		if (timeSpan.TotalSeconds > 0.0)
		{
			TextRemainTime.text = Utils.GetTimeFormat((int)timeSpan.TotalSeconds);
		}
	}

	/// <summary>
	/// Starts the delayed currency menu setup each time the popup is enabled.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(OnEnableCoroutine());
	}

	public IEnumerator OnEnableCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		// packageIndex is read after the 0.3 s wait, so a SetPopup call made during that wait is
		// reflected. Coupon packs 30 to 35 also show the coupon counter, at Position3 in the
		// ChristmasTree scene and at Position2 elsewhere.
		if (packageIndex >= 30 && packageIndex <= 35)
		{
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.ChristmasTree)
			{
				MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position3);
			}
			else
			{
				MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position2);
			}
		}
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
	}

	/// <summary>
	/// Entry point for the live season event. A current event row index of -1 means none. It runs
	/// SetSeasonData, then closes if there is no event or packageIndex has no package row;
	/// otherwise it lays out price and reward slots. Both early closes call base.OnEventClose, so
	/// no funnel event is sent for them.
	/// </summary>
	public void SetPopup(int saleInfoType = 1)
	{
		int currentSeaonEventDataIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
		if (currentSeaonEventDataIndex != -1)
		{
			SetSeasonData(currentSeaonEventDataIndex, saleInfoType);
		}
		else
		{
			base.OnEventClose();
			return;
		}
		if (!MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
		{
			base.OnEventClose();
			return;
		}
		// Clears the coin category in the shared analytics box and marks the funnel as opened, so
		// a later close reports PopupOpened.
		AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Null;
		purchaseReachedStep = AppEventManager.PurchaseReachedStep.PopupOpened;
		packageData = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex];
		if (packageData != null)
		{
			ListReward = packageData.list;
		}
		// Shows the server's dollar price and discount first, e.g. price 4.99 and rate 30 give "US
		// $ 4.99" and "30% off". If the store knows orderIndex, its localized price string
		// replaces the dollar text.
		textRatedPrice.text = "US $ " + packageData.price;
		discontRateText.text = packageData.rate + "% off";
		Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);
		if (product != null)
		{
			textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
		}
		// Hides every slot first, so slots beyond the package's reward count stay hidden.
		for (int i = 0; i < spriteRewards.Length; i++)
		{
			spriteRewards[i].transform.parent.gameObject.SetActive(false);
		}
		int visibleRewardCount = 0;
		// Reward row j maps to slot j by position. A row whose sprite lookup returns null keeps
		// its slot hidden, but its count text is still written.
		for (int j = 0; j < ListReward.Length; j++)
		{
			if (MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ListReward[j]) != null)
			{
				spriteRewards[j].transform.parent.gameObject.SetActive(true);
				visibleRewardCount++;
				// Reward index 22 takes a sprite chosen by the event row index: rows 1 and 2 each
				// have their own sprite, and other rows use the generic coupon sprite. Row 2 also
				// gives reward index 1 its own sprite.
				if (ListReward[j].r_idx == 22)
				{
					if (currentSeaonEventDataIndex == 1)
					{
						spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.SpriteRewardCoupons;
					}
					else if (currentSeaonEventDataIndex == 2)
					{
						spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.sprRewardChristmasCouponSetForSeasonEvent;
					}
					else
					{
						spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ServerItemIndex.Coupon, true);
					}
				}
				else if (currentSeaonEventDataIndex == 2 && ListReward[j].r_idx == 1)
				{
					spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.sprRewardCoinSetForSeasonEvent;
				}
				else
				{
					spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ListReward[j]);
				}
				// Resizes the image to its new sprite's native size before any slot scaling.
				spriteRewards[j].SetNativeSize();
			}
			textRewardCount[j].text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)ListReward[j].r_idx, ListReward[j].r_cnt, false);
		}
		// visibleRewardCount counts the visible slots. With more than two, slots 1 and up shrink to
		// 0.9 and the background behind slot 1 is hidden. With two or fewer, they grow to 1.2 and that
		// background is shown. Slot 0 is never rescaled.
		if (visibleRewardCount > 2)
		{
			for (int k = 1; k < spriteRewards.Length; k++)
			{
				// activeInHierarchy is false for every slot while the popup object itself is
				// inactive, so the rescale applies only when the popup is already shown.
				if (spriteRewards[k].transform.parent.gameObject.activeInHierarchy)
				{
					spriteRewards[k].transform.parent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
					if (k == 1)
					{
						spriteBgs[k].gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			for (int l = 1; l < spriteRewards.Length; l++)
			{
				if (spriteRewards[l].transform.parent.gameObject.activeInHierarchy)
				{
					spriteRewards[l].transform.parent.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
					if (l == 1)
					{
						spriteBgs[l].gameObject.SetActive(true);
					}
				}
			}
		}
		// Slot 0's background is shown in both layouts.
		spriteBgs[0].gameObject.SetActive(true);
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Starts the store purchase for orderIndex with the success and failure callbacks; the loading
	/// overlay shows only when BuyProduct returns true.
	/// </summary>
	public void OnPressButtonBuy()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		if (MonoSingleton<IAPManager>.Instance.BuyProduct(orderIndex, OnPurchaseSuccess, OnPurchaseFailed))
		{
			MonoSingleton<UIManager>.Instance.ShowLoading();
		}
		else
		{
			MonoSingleton<UIManager>.Instance.HideLoading();
		}
	}

	/// <summary>
	/// Store success path. Fills a buy-package request with the receipt and the package row's
	/// sp_idx, sends it with WaitNetworkPurchasePackage as the reply handler, then reports the
	/// purchase to analytics with the store's localized price and currency code.
	/// </summary>
	public void OnPurchaseSuccess(PurchaseEventArgs e = null)
	{
		purchaseEvent = e;
		ReqPacketControlBuyPackage reqPacketControlBuyPackage = new ReqPacketControlBuyPackage();
		IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(purchaseEvent, reqPacketControlBuyPackage);
		reqPacketControlBuyPackage.lid = packageData.sp_idx;
		NetRequestControl.RequestBuyPackage(reqPacketControlBuyPackage, WaitNetworkPurchasePackage);
		IAPManager.IAPTuneEvent(purchaseEvent, packageData.sp_idx, "SeasonEventPack");
		MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEventPurchase((float)purchaseEvent.purchasedProduct.metadata.localizedPrice, purchaseEvent.purchasedProduct.metadata.isoCurrencyCode);
	}

	/// <summary>
	/// Server reply handler. Loading is hidden first in every case. An error, or a missing payload,
	/// myinfo or cs, shows an error popup and applies no coins, items or analytics.
	/// </summary>
	public void WaitNetworkPurchasePackage(ResPacketControlBuyPackage res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		if (res == null || res.IsError() || res.m_BUY_PACKAGE == null || res.m_BUY_PACKAGE.myinfo == null || res.m_BUY_PACKAGE.cs == null)
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
			MonoSingleton<PopupManager>.Instance.OpenCommonPopup(PopupType.PopupCommonInfo, "Error", "Purchase error");
			return;
		}
		AppEventManager.m_TempBox.coinProductType = coinPurchaseProductType;
		// Coin gain is the server total minus the local total before the update. For example, 1200
		// before and 3700 returned give gainedCoin 2500, which feeds the analytics calls and the
		// coin effect.
		int coin = MonoSingleton<PlayerDataManager>.Instance.Coin;
		MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_PACKAGE.myinfo.coin);
		int gainedCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - coin;
		// The stage id is the current map gid only in the Game scene, otherwise -1.
		int stageId = ((MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : (-1));
		MonoSingleton<AppEventManager>.Instance.SendAppEventCoinPurchased(stageId, coin, gainedCoin, 0, GetPriceDollar());
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchased(stageId, coin, gainedCoin, 0, GetPriceDollar());
		MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(stageId, coin, gainedCoin, MonoSingleton<PlayerDataManager>.Instance.Coin, itemEarnedBy);
		// This reads the local pay_cnt before the server's myinfo replaces it further down, so 0
		// marks the first paid purchase.
		if (MonoSingleton<PlayerDataManager>.Instance.myInfo.pay_cnt == 0)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimePurchase(stageId, coin, gainedCoin, 0, GetPriceDollar(), orderIndex);
		}
		// Confirmation time is measured from the shared funnel step timestamp in m_TempBox, not
		// from when the popup opened.
		MonoSingleton<AppEventManager>.Instance.SendAppEventPurchaseFunnelConfirmed(purchaseTypeForEvent, coin, 0, GetPriceDollar(), (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds);
		PacketDataEvent currentSeaonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		// The server's coupon count is written to both the cached event row and the player's
		// Coupon.
		MonoSingleton<PlayerDataManager>.Instance.Coupon = (currentSeaonEventData.event_info.user_coupon = res.m_BUY_PACKAGE.user_coupon);
		// Setting Purchased before any close keeps OnEventClose from sending a second funnel
		// event.
		purchaseReachedStep = AppEventManager.PurchaseReachedStep.Purchased;
		SendAppEventPurchaseFunnel(coin, AppEventManager.PurchaseReachedStep.Purchased);
		MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_BUY_PACKAGE.myinfo;
		// Stores the local year of purchase per package index under "SeasonEventBuyYear_" plus the
		// index.
		ObscuredPrefs.SetInt("SeasonEventBuyYear_" + packageIndex, DateTime.Now.Year);
		if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
		{
			SceneLobby sceneLobby = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneLobby;
			if (sceneLobby)
			{
				sceneLobby.ObjSeasonEventLobbyIcon.SetActive(false);
			}
		}
		// Uses the new server pay_cnt; cohort sale info is applied only when it equals 1.
		if (res.m_BUY_PACKAGE.myinfo.pay_cnt == 1)
		{
			MonoSingleton<ContentsEventManager>.Instance.SetCohortSaleInfo(res.m_BUY_PACKAGE.cs);
		}
		// Starts the coin effect; its callback AfterShowEffect closes the popup and opens the
		// reward list from rewardItemData.
		ShowEffect(gainedCoin);
		if (christmasPlayerCouponScoreType != AppEventManager.ChristmasPlayerCouponScoreType.None)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventChristmasPlayerScore(christmasPlayerCouponScoreType);
		}
		// Each returned item is granted locally with itemEarnedBy and kept for the reward list. A
		// coupon item flags the UI to update the coupon effect.
		if (res.m_BUY_PACKAGE.item != null && res.m_BUY_PACKAGE.item.Length > 0)
		{
			rewardItemData = new RewardItemData[res.m_BUY_PACKAGE.item.Length];
			for (int i = 0; i < rewardItemData.Length; i++)
			{
				rewardItemData[i] = new RewardItemData();
				rewardItemData[i].item_index = (ServerItemIndex)res.m_BUY_PACKAGE.item[i].r_idx;
				rewardItemData[i].value = res.m_BUY_PACKAGE.item[i].r_cnt;
				MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(rewardItemData[i].item_index, rewardItemData[i].value, itemEarnedBy);
				if (rewardItemData[i].item_index == ServerItemIndex.Coupon)
				{
					MonoSingleton<UIManager>.Instance.isWaitingToUpdateForCouponEffect = true;
				}
			}
		}
		// For event type 3, sale_info_1.sp_idx in the cached event row is set to 0 after purchase.
		if (currentSeaonEventData.event_type == 3)
		{
			currentSeaonEventData.event_info.sale_info_1.sp_idx = 0;
		}
		// For event type 4, lives are refilled to the maximum: with 2 of 5 lives, 3 are added.
		if (currentSeaonEventData.event_type == 4)
		{
			int value = MonoSingleton<PlayerDataManager>.Instance.MaxLifeCount - MonoSingleton<PlayerDataManager>.Instance.LifeCount;
			MonoSingleton<PlayerDataManager>.Instance.IncreaseLife(value, itemEarnedBy);
		}
	}

	/// <summary>
	/// Calls this class's OnEventClose, which sends no funnel event once the step is Purchased.
	/// Then opens the reward items popup only when items were granted.
	/// </summary>
	private void AfterShowEffect()
	{
		OnEventClose();
		if (rewardItemData != null && rewardItemData.Length > 0)
		{
			PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
			if (popupRewardItems)
			{
				popupRewardItems.SetData(rewardItemData);
			}
		}
	}

	/// <summary>
	/// Passes the gained coin count and ObjReward's transform to the UI coin effect, with
	/// AfterShowEffect as the completion callback.
	/// </summary>
	public void ShowEffect(int getCoin)
	{
		MonoSingleton<UIManager>.Instance.ShowGetCoinEffect(ObjReward.transform, Vector2.zero, AfterShowEffect, getCoin);
	}

	/// <summary>
	/// Store failure hides loading. A user cancel shows nothing, and any other reason opens the
	/// purchase failed popup. purchaseReachedStep keeps its value.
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
	/// Any close before a confirmed purchase reports the last reached funnel step with the current
	/// coin count.
	/// </summary>
	public override void OnEventClose()
	{
		base.OnEventClose();
		if (purchaseReachedStep != AppEventManager.PurchaseReachedStep.Purchased)
		{
			SendAppEventPurchaseFunnel(MonoSingleton<PlayerDataManager>.Instance.Coin, purchaseReachedStep);
		}
	}

	/// <summary>
	/// Dollar price from the package row for packageIndex, or 0 when there is no row; every
	/// analytics call uses it.
	/// </summary>
	private float GetPriceDollar()
	{
		float result = 0f;
		if (MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage.ContainsKey(packageIndex))
		{
			result = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex].price;
		}
		return result;
	}

	/// <summary>
	/// Sets a Black Friday package directly, without reading the season event table: indices 9 to
	/// 13 map to order indices 18 to 22. Any other index keeps the previous title, orderIndex and
	/// analytics fields. Then lays out price and slots as SetPopup does; endDateTime is not set
	/// here.
	/// </summary>
	public void ForceSetOrderIndex(int _packageIndex = 9)
	{
		packageIndex = _packageIndex;
		switch (packageIndex)
		{
		case 9:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 18;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 10:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 19;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 11:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 20;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 12:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 21;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		case 13:
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Black_Friday_Event_Pack");
			ImageSeasonEventCharacter.sprite = MonoSingleton<UIManager>.Instance.spriteSeasonEventCharacters[1];
			purchaseTypeForEvent = AppEventManager.PurchaseTypeOfPopup.Black_Fryday_Shop;
			coinPurchaseProductType = AppEventManager.CoinPurchasedProductType.Black_Fryday_Shop;
			itemEarnedBy = AppEventManager.ItemEarnedBy.Black_Friday_Shop;
			orderIndex = 22;
			SetDeco(ServerSeasonEventType.BlackFriday);
			break;
		}
		// Fixed at 1, so reward index 22 always uses SpriteRewardCoupons and the row-2 sprite
		// branches never run.
		int seasonEventDataIndex = 1;
		// Marks the funnel as opened, just as SetPopup does.
		AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.Null;
		purchaseReachedStep = AppEventManager.PurchaseReachedStep.PopupOpened;
		packageData = MonoSingleton<ServerDataTable>.Instance.m_dicTablePackage[packageIndex];
		if (packageData != null)
		{
			ListReward = packageData.list;
		}
		textRatedPrice.text = "US $ " + packageData.price;
		discontRateText.text = packageData.rate + "% off";
		Product product = MonoSingleton<IAPManager>.Instance.GetProduct(orderIndex);
		if (product != null)
		{
			textRatedPrice.text = MonoSingleton<IAPManager>.Instance.GetPrettyLocalizedPriceString(product.metadata.localizedPriceString);
		}
		for (int i = 0; i < spriteRewards.Length; i++)
		{
			spriteRewards[i].transform.parent.gameObject.SetActive(false);
		}
		int visibleRewardCount = 0;
		for (int j = 0; j < ListReward.Length; j++)
		{
			if (MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ListReward[j]) != null)
			{
				spriteRewards[j].transform.parent.gameObject.SetActive(true);
				visibleRewardCount++;
				if (ListReward[j].r_idx == 22)
				{
					if (seasonEventDataIndex == 1)
					{
						spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.SpriteRewardCoupons;
					}
					else if (seasonEventDataIndex == 2)
					{
						spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.sprRewardChristmasCouponSetForSeasonEvent;
					}
					else
					{
						spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ServerItemIndex.Coupon, true);
					}
				}
				else if (seasonEventDataIndex == 2 && ListReward[j].r_idx == 1)
				{
					spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.sprRewardCoinSetForSeasonEvent;
				}
				else
				{
					spriteRewards[j].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(ListReward[j]);
				}
				spriteRewards[j].SetNativeSize();
			}
			textRewardCount[j].text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)ListReward[j].r_idx, ListReward[j].r_cnt, false);
		}
		// Same slot scaling rule as in SetPopup.
		if (visibleRewardCount > 2)
		{
			for (int k = 1; k < spriteRewards.Length; k++)
			{
				if (spriteRewards[k].transform.parent.gameObject.activeInHierarchy)
				{
					spriteRewards[k].transform.parent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
					if (k == 1)
					{
						spriteBgs[k].gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			for (int l = 1; l < spriteRewards.Length; l++)
			{
				if (spriteRewards[l].transform.parent.gameObject.activeInHierarchy)
				{
					spriteRewards[l].transform.parent.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
					if (l == 1)
					{
						spriteBgs[l].gameObject.SetActive(true);
					}
				}
			}
		}
		// Slot 0's background is shown in both layouts.
		spriteBgs[0].gameObject.SetActive(true);
	}
}
