/*
 * Runs a coupon roulette popup for the current seasonal event. Start fills eight slots from server
 * event data and picks the free or coin spin button. Pressing spin starts a one-second idle
 * rotation that restarts while the network request is pending; the server's chosen slot then
 * drives a decelerating final spin. When that tween completes, waitSpinResult copies the server's
 * counts, coins and coupons into local data, closes and reopens this popup, and opens the reward
 * popups. The static flags carry state across that close and reopen, and Update counts down to the
 * event end and closes the popup once it passes.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupEventSpin : Popup
{
	/// <summary>
	/// Slot count of the wheel; each slot spans 360 / 8 = 45 degrees, which the spin angles rely
	/// on.
	/// </summary>
	private static readonly int MaxItem = 8;
	public RectTransform BGRectTransform;
	public float duration = 5f;
	/// <summary>
	/// Gate for OnPressSpin; cleared when a spin starts and restored only when the request fails.
	/// </summary>
	private bool enableButton = true;
	public Image[] ImageRewardItems = new Image[PopupEventSpin.MaxItem];
	private AudioSource loopSound;
	/// <summary>
	/// True while the spin request is outstanding; TweenLoopRotateCallback keeps restarting the
	/// idle rotation only while this is set.
	/// </summary>
	private bool onNetwork;
	public int numOfRotation = 10;
	private Vector2 resizePosMax = Vector2.zero;
	private Vector2 resizePosMin = Vector2.zero;
	/// <summary>
	/// Server result kept between waitNetworkClaim and waitSpinResult, which applies it after the
	/// final tween.
	/// </summary>
	private ResPacketEventSpin resultNetData;
	public GameObject rouletteBody;
	public GameObject selectBar;
	private Tweener tweenBody;
	private Tweener tweenSelectBar;
	public GameObject spinButton;
	public GameObject eventShopButton;
	private DateTime endDateTime;
	public Text TextRemainTime;
	public Text[] TextRewardItemValues = new Text[PopupEventSpin.MaxItem];
	public GameObject freeSpinButton;
	public GameObject coinSpinButton;
	/// <summary>
	/// Prefs key read in OnEnableCoroutine; a stored 0, or no value, runs the tutorial blocker
	/// instead of the coupon layer.
	/// </summary>
	public const string EVENT_SPIN_FIRST_TUTORIAL = "EVENT_SPIN_FIRST_TUTORIAL";
	/// <summary>
	/// Static, so they survive the popup being closed and reopened after a spin; isSpin blocks the
	/// event shop button while a spin runs.
	/// </summary>
	public static bool isSpin = false;
	public static bool isAfterEventSpin = false;
	public static bool isLastFreeSpin = false;

	public override void Start()
	{
		// End time is read from the event table entry at the current season index and converted
		// from a Unix timestamp; Update counts down to it.
		this.endDateTime = Utils.UnixTimeStampToDateTime(MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent[MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex()].event_info.end_time);
		PacketDataEvent currentSeaonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		// Any remaining free spins show the free button; otherwise the coin button is shown.
		if (currentSeaonEventData.event_info.free_coin > 0)
		{
			this.freeSpinButton.SetActive(true);
			this.coinSpinButton.SetActive(false);
		}
		else
		{
			this.freeSpinButton.SetActive(false);
			this.coinSpinButton.SetActive(true);
		}
		// Slots are numbered 1 to 8 here, so every array access uses i - 1.
		int i = 1;
		while (i <= PopupEventSpin.MaxItem)
		{
			string text = "x " + currentSeaonEventData.event_info.spin_info[i - 1].amount;
			float textScale = 1f;
			int couponImageGrade = this.GetCouponImageGrade(currentSeaonEventData.event_info.spin_info[i - 1].amount);
			// Grades 0 and 1 keep the plain text at scale 1. Inside grade 2 (70 to 89), only 89
			// gets the first color and 70 to 88 get the second; grade 3 (90 and up) gets its own
			// color at scale 1.4.
			switch (couponImageGrade)
			{
			case 2:
				if (currentSeaonEventData.event_info.spin_info[i - 1].amount >= 89)
				{
					text = "<color=#e5e5e5>" + text + "</color>";
				}
				else
				{
					text = "<color=#ff9373>" + text + "</color>";
				}
				textScale = 1.2f;
				break;
			case 3:
				text = "<color=#ffe400>" + text + "</color>";
				textScale = 1.4f;
				break;
			}
			this.TextRewardItemValues[i - 1].text = text;
			this.TextRewardItemValues[i - 1].transform.localScale = new Vector3(textScale, textScale, textScale);
			this.ImageRewardItems[i - 1].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardBlackFridayCouponSprite(couponImageGrade);
			this.ImageRewardItems[i - 1].SetNativeSize();
			i++;
		}
		base.Start();
	}

	/// <summary>
	/// Maps a coupon amount to a sprite and text grade by thresholds checked from highest down; for
	/// example 75 fails the 90 test and passes 70, giving grade 2, and anything under 20 is grade
	/// 0.
	/// </summary>
	private int GetCouponImageGrade(int amount)
	{
		if (amount >= 90)
		{
			return 3;
		}
		if (amount >= 70)
		{
			return 2;
		}
		if (amount >= 20)
		{
			return 1;
		}
		return 0;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		PopupEventSpin.isSpin = false;
		base.StartCoroutine(this.OnEnableCoroutine());
	}

	/// <summary>
	/// The coupon layer stays visible when the event shop popup is the current popup.
	/// </summary>
	public void OnDisable()
	{
		PopupEventSpin.isSpin = false;
		if (MonoSingleton<PopupManager>.Instance.CurrentPopupType != PopupType.PopupShopEvent)
		{
			MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
		}
	}

	public IEnumerator OnEnableCoroutine()
	{
		// After a 0.3 second delay, the tutorial check runs; both flags are then cleared whichever
		// branch ran, so a reward effect is shown at most once per reopen.
		yield return new WaitForSeconds(0.3f);
		if (ObscuredPrefs.GetInt("EVENT_SPIN_FIRST_TUTORIAL", 0) == 0)
		{
			MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
			MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.EventSpin, null);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position2);
			if (PopupEventSpin.isAfterEventSpin)
			{
				MonoSingleton<UIOverlayEffectManager>.Instance.ShowGetRewardEffect(ServerItemIndex.Coupon, null, 0f);
			}
		}
		PopupEventSpin.isAfterEventSpin = false;
		PopupEventSpin.isLastFreeSpin = false;
		yield break;
	}

	public void OnClickEventShop()
	{
		if (PopupEventSpin.isSpin)
		{
			return;
		}
		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupShopEvent, true, null, null, null, false, false, false, false, false);
	}

	public void OnPressSpin()
	{
		if (!this.enableButton)
		{
			return;
		}
		PacketDataEvent currentSeaonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		// A spin costs 3 coins unless a free spin remains; without either, the season event pack
		// popup opens instead.
		if (MonoSingleton<PlayerDataManager>.Instance.Coin < 3 && currentSeaonEventData.event_info.free_coin == 0)
		{
			PopupSeasonEventPack popupSeasonEventPack = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack, true, null, null, null, false, false, false, false, false) as PopupSeasonEventPack;
			if (popupSeasonEventPack)
			{
				popupSeasonEventPack.SetPopup(1);
			}
			return;
		}
		// Back-close and the button are disabled before the request, and the idle rotation starts
		// at once so the wheel moves while waiting.
		PopupEventSpin.isSpin = true;
		MonoSingleton<PopupManager>.Instance.DisableBackCloseEvent();
		this.enableButton = false;
		this.DoRotateBoardTween();
		this.onNetwork = true;
		MonoSingleton<AppEventManager>.Instance.SendAppEventBlackFridaySpinStart();
		// With one free spin left, this spin uses it, so the result flow also opens the event
		// shop.
		if (currentSeaonEventData.event_info.free_coin == 1)
		{
			PopupEventSpin.isLastFreeSpin = true;
		}
		// Sends "y" when a free spin is available and "n" otherwise.
		NetRequestEventSpin.Request((currentSeaonEventData.event_info.free_coin <= 0) ? "n" : "y", new WebCommand<ResPacketEventSpin>.NetReqCompleteHandler(this.waitNetworkClaim));
	}

	private void waitNetworkClaim(ResPacketEventSpin res)
	{
		// Cleared first so the idle loop stops restarting on its next completion.
		this.onNetwork = false;
		if (res != null && res.m_EVENT_SPIN != null && res.m_EVENT_SPIN.spin_reward != null && !res.IsError())
		{
			this.resultNetData = res;
			this.enableButton = false;
			// spin_no is 1-based. With numOfRotation 10 and spin_no 3, slotIndex is 2 and the
			// wheel turns 3600 + 90 = 3690 degrees over duration, easing out.
			int slotIndex = res.m_EVENT_SPIN.spin_reward.spin_no - 1;
			this.StopRouletteTween();
			if (this.rouletteBody && this.selectBar)
			{
				// Both transforms reset to identity so the final angle depends only on slotIndex,
				// not on where the idle spin stopped.
				this.rouletteBody.transform.localRotation = Quaternion.identity;
				this.selectBar.transform.localRotation = Quaternion.identity;
				Ease ease = Ease.OutCirc;
				this.rouletteBody.transform.DOLocalRotate(new Vector3(0f, 0f, 360 * this.numOfRotation + slotIndex * 45), this.duration, RotateMode.LocalAxisAdd).SetEase(ease).OnComplete(new TweenCallback(this.doSpinResult));
				Sequence sequence = DOTween.Sequence();
				// The bar ticks once per 45-degree slot passed, numOfRotation * 8 + slotIndex ticks in
				// total, so it swings the same number of times the wheel passes a slot.
				sequence.Append(this.selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, -36f), 0.0625f, RotateMode.LocalAxisAdd).SetLoops(this.numOfRotation * PopupEventSpin.MaxItem + slotIndex));
				sequence.SetEase(ease);
				// Returns the bar by the 36 degrees of its last tick once the ticking ends.
				sequence.Append(this.selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, 36f), 0.0625f, RotateMode.LocalAxisAdd));
				sequence.Play();
				SoundSFX.Play("SR_Lobby_wheel_end", false, 0f, null);
			}
		}
		else
		{
			// On failure, back-close, the event shop and the spin button are restored so the player
			// can retry.
			PopupEventSpin.isSpin = false;
			MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();
			this.enableButton = true;
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost, true, null, null, null, false, false, false, false, false);
		}
	}

	private void doSpinResult()
	{
		// Called from the final tween's completion.
		base.StartCoroutine(this.waitSpinResult());
	}

	private IEnumerator waitSpinResult()
	{
		// A 0.5 second pause after the wheel stops, before results are applied.
		yield return new WaitForSeconds(0.5f);
		if (this.resultNetData != null)
		{
			PacketDataEvent currentSeaonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
			currentSeaonEventData.event_info.free_coin = this.resultNetData.m_EVENT_SPIN.free_coin;
			currentSeaonEventData.event_info.user_spin_count = this.resultNetData.m_EVENT_SPIN.user_spin_count;
			// The same coupon total goes into both the cached event data and the player data.
			MonoSingleton<PlayerDataManager>.Instance.Coupon = (currentSeaonEventData.event_info.user_coupon = this.resultNetData.m_EVENT_SPIN.user_coupon);
			// Sent before SetCoin so the previous coin balance and the server's new balance are
			// both reported.
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinConsumed(3, MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo, MonoSingleton<PlayerDataManager>.Instance.Coin, this.resultNetData.m_EVENT_SPIN.myinfo.coin, AppEventManager.CoinCategory.BlackFridaySpin, "Black Friday Spin", -1);
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(this.resultNetData.m_EVENT_SPIN.myinfo.coin);
			MonoSingleton<AppEventManager>.Instance.SendAppEventBlackFridaySpinResult(this.resultNetData.m_EVENT_SPIN.spin_reward.amount);
			// Closes without the season event pack, then reopens this popup with isAfterEventSpin
			// set for OnEnableCoroutine.
			this.OnEnventCloseOnly();
			PopupEventSpin.isAfterEventSpin = true;
			PopupEventSpin.isSpin = false;
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupEventSpin, true, null, null, null, false, false, false, false, false);
			if (PopupEventSpin.isLastFreeSpin)
			{
				// The effect is shown here and the flag cleared, so OnEnableCoroutine will not
				// show it again.
				if (PopupEventSpin.isAfterEventSpin)
				{
					MonoSingleton<UIOverlayEffectManager>.Instance.ShowGetRewardEffect(ServerItemIndex.Coupon, null, 0f);
					PopupEventSpin.isAfterEventSpin = false;
				}
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupShopEvent, true, null, null, null, false, false, false, false, false);
			}
			PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems, true, null, null, null, false, false, false, false, false) as PopupRewardItems;
			if (popupRewardItems)
			{
				popupRewardItems.SetDataForCoupon(this.resultNetData.m_EVENT_SPIN.spin_reward.amount, ServerSeasonEventType.BlackFriday, 2);
			}
		}
		yield break;
	}

	/// <summary>
	/// Only tweens still playing are killed; the loop sound stops as well.
	/// </summary>
	private void StopRouletteTween()
	{
		if (this.tweenBody != null && this.tweenBody.IsPlaying())
		{
			this.tweenBody.Kill(false);
		}
		if (this.tweenSelectBar != null && this.tweenSelectBar.IsPlaying())
		{
			this.tweenSelectBar.Kill(false);
		}
		if (this.loopSound)
		{
			this.loopSound.Stop();
		}
	}

	private void DoRotateBoardTween()
	{
		this.StopRouletteTween();
		// The wheel turns 8 full turns (2880 degrees) in 1 second. The bar makes 64 yoyo swings of
		// 1/64 second each, so both finish together.
		int turnsPerSecond = 8;
		this.rouletteBody.transform.localRotation = Quaternion.identity;
		// Completion calls TweenLoopRotateCallback, which starts another second of rotation while
		// the request is pending.
		this.tweenBody = this.rouletteBody.transform.DOLocalRotate(new Vector3(0f, 0f, 360 * turnsPerSecond), 1f, RotateMode.LocalAxisAdd).OnComplete(new TweenCallback(this.TweenLoopRotateCallback)).SetEase(Ease.Linear).SetDelay(0.01f);
		this.selectBar.transform.localRotation = Quaternion.identity;
		this.tweenSelectBar = this.selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, -36f), 1f / (turnsPerSecond * 8), RotateMode.Fast).SetLoops(turnsPerSecond * 8, LoopType.Yoyo).SetEase(Ease.Linear).SetDelay(0.01f);
		this.loopSound = SoundSFX.Play("SR_Lobby_wheel_loop", false, 0f, null);
	}

	private void TweenLoopRotateCallback()
	{
		if (this.onNetwork)
		{
			this.DoRotateBoardTween();
		}
	}

	private void Update()
	{
		// Once the event end passes, the lobby icon is hidden and the popup closes without season
		// pack; the early return skips the layout code.
		TimeSpan timeSpan = this.endDateTime - DateTime.UtcNow;
		if (timeSpan.TotalSeconds > 0.0)
		{
			this.TextRemainTime.text = Utils.GetTimeFormat((int)timeSpan.TotalSeconds);
		}
		else
		{
			MonoSingleton<LobbyManager>.Instance.ShowLobbyIcon(LobbyIconType.EventSpin, false);
			this.OnEnventCloseOnly();
			return;
		}
		this.resizePosMin = this.BGRectTransform.offsetMin;
		this.resizePosMax = this.BGRectTransform.offsetMax;
		// In landscape the background keeps zero horizontal offsets; in portrait it extends 100
		// units past each side.
		if (Screen.width > Screen.height)
		{
			this.resizePosMin.x = 0f;
			this.resizePosMax.x = 0f;
		}
		else
		{
			this.resizePosMin.x = -100f;
			this.resizePosMax.x = 100f;
		}
		this.BGRectTransform.offsetMin = this.resizePosMin;
		this.BGRectTransform.offsetMax = this.resizePosMax;
		// The R key plays a spin to a random slot with the same angles as waitNetworkClaim. It has
		// no server call, result handling or completion callback.
		if (Input.GetKeyDown(KeyCode.R))
		{
			int slotIndex = UnityEngine.Random.Range(0, PopupEventSpin.MaxItem);
			Ease ease = Ease.OutCirc;
			this.rouletteBody.transform.DOLocalRotate(new Vector3(0f, 0f, base.transform.localRotation.z + (360 * this.numOfRotation + slotIndex * 45)), this.duration, RotateMode.LocalAxisAdd).SetEase(ease);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(this.selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, -36f), 0.0625f, RotateMode.LocalAxisAdd).SetLoops(this.numOfRotation * PopupEventSpin.MaxItem + slotIndex));
			sequence.SetEase(ease);
			sequence.Append(this.selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, 36f), 0.0625f, RotateMode.LocalAxisAdd));
			sequence.Play();
		}
	}

	/// <summary>
	/// Closes without the delayed season event pack that OnEventClose opens.
	/// </summary>
	public void OnEnventCloseOnly()
	{
		base.OnEventClose();
	}

	public override void OnEventClose()
	{
		base.OnEventClose();
		MonoSingleton<UIManager>.Instance.DelayOpenSeasonEventPack();
	}
}
