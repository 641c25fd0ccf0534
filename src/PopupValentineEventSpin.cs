/*
 * Runs a Valentine event roulette. Start prices the spin and fills the eight wheel slots from the
 * season event data. OnPressSpin starts an idle looping spin and gets the result from the server
 * or, during the tutorial, from a local timer, and the result handler then lands the wheel on the
 * won slot. When the landing tween completes, a short wait closes the popup, applies coins and
 * rewards, logs app events and opens a reward popup that reopens this one. enableButton and the
 * static isSpin lock input and closing for the whole spin, and SpinClose is the only place that
 * releases them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupValentineEventSpin : Popup 
{
	public ItemsValentineSpinReward[]	rewardItems;
	public Text TextSpinPrice;
	private int spinPrice;

	/// <summary>
	/// Tag passed with every reward grant and coin-earned event sent from this popup.
	/// </summary>
	private AppEventManager.ItemEarnedBy	itemEarnedBy = AppEventManager.ItemEarnedBy.Valentine_Day_Spin;

	public GameObject freeSpinButton;
	public GameObject coinSpinButton;
	public GameObject rouletteBody;
	public GameObject selectBar;
	/// <summary>
	/// 1-based spin_no of the slot the tutorial always awards; TutorialSpin lands on the matching
	/// 0-based index 5.
	/// </summary>
	private const int tutorial_Result = 6;
	private Tweener tweenBody;
	private Tweener tweenSelectBar;
	private AudioSource loopSound;
	/// <summary>
	/// True while a spin result is pending; the idle loop tween restarts itself only while this is
	/// set.
	/// </summary>
	private bool onNetwork = false;

	private System.DateTime endDateTime;
	public Text TextRemainTime;

	/// <summary>
	/// Number of full turns the wheel makes before it settles on the result.
	/// </summary>
	public int numOfRotation = 10;

	public float duration = 5f;
	private bool enableButton = true;

	public Sprite pieceSprite1;
	public Sprite pieceSprite2;
	public Sprite pieceSprite3;

	/// <summary>
	/// Static, so it is shared by every instance and keeps its value if the popup is closed and
	/// reopened during a spin.
	/// </summary>
	public static bool isSpin = false;

	private ResPacketValentineEventSpin resultNetData;
	/// <summary>
	/// Number of wheel slots; each slot covers 360 / 8 = 45 degrees.
	/// </summary>
	private static readonly int MaxItem = 8;

	public override void OnEnable()
	{
		base.OnEnable();
		
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer( true );
	}
	public int GetSpinPrice(PacketDataEvent data)
	{
		if(MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying) // 튜토리얼 진행중 무료화
			return 0;

		// Tiers are 1-based: user_tier 1 reads gauge index 0.
		int userTier 		= data.event_info.user_tier;
		PacketDataEventSpinPriceGauge spinGauge = data.event_info.spin_price_gauge[data.event_info.user_tier - 1];

		// The spin becomes free once the action count reaches the tier's gauge_max. For example,
		// gauge_max 5 with a count of 5 gives a price of 0.
		if( data.event_info.lovely_friend_action_count >= spinGauge.gauge_max )
		{
			return 0;
		}

		return spinGauge.coin_price;
	}
	public override void Start ()
	{
		base.Start ();
		
		NetRequestAppEventManager.GetAppEvent( NetRequestAppEventType.Valentine_Spin );
		NetRequestAppEventManager.GetAppEvent( NetRequestAppEventType.Lovely_Friend_Request );

		PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		if( data == null )
		{
			OnEventClose();
			return;
		}

		// end_time is a Unix timestamp; Update counts down to it.
		endDateTime = Utils.UnixTimeStampToDateTime( data.event_info.end_time );

		spinPrice = GetSpinPrice(data);

		if( spinPrice > 0 )
		{
			freeSpinButton.SetActive( false );
			coinSpinButton.SetActive( true );
			TextSpinPrice.text = spinPrice.ToString();
		}
		else
		{
			freeSpinButton.SetActive( true );
			coinSpinButton.SetActive( false );
		}

		// Free and paid spins use separate slot sets: spin_type 0 entries fill the wheel for a
		// free spin and spin_type 1 entries for a paid one. spin_no is the 1-based slot, and
		// entries past the last slot are skipped.
		for( int i = 0; i < data.event_info.spin_info.Length; i ++ )
		{
			PacketDataEventSpinInfo dp = data.event_info.spin_info[ i ];
			if( spinPrice <= 0 && dp.spin_type == 1 )
				continue;
			if( spinPrice > 0 && dp.spin_type == 0 )
				continue;

			if( dp.spin_no - 1 >= rewardItems.Length )
				continue;

			rewardItems[ dp.spin_no - 1 ].SetData( dp );
			rewardItems[ dp.spin_no - 1 ].RefreshSkin( pieceSprite1, pieceSprite2, pieceSprite3 );
		}
	}

	public void OnPressSpin()
	{
		if(!enableButton) return;
		if(isSpin) return;

		// 스핀 요청 시
		if( MonoSingleton<PlayerDataManager>.Instance.Coin < spinPrice )
		{
			// With too few coins, a pack offer opens instead and no spin starts.
			PopupSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupSeasonEventPack ) as PopupSeasonEventPack;
			if( popup )
				popup.SetPopup(1);

			return;
		}


		// From here on, input and back-closing stay locked until SpinClose runs.
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
		MonoSingleton<PopupManager>.Instance.DisableBackCloseEvent();
		isSpin = true;
		enableButton = false;
		// The idle spin keeps going until a result arrives, restarting each second while onNetwork
		// is true.
		DoRotateBoardTween();
		onNetwork = true;
		PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		if( data == null )
		{
			// Without event data the spin ends at once: the wheel stops and input is restored.
			onNetwork = false;
			SpinClose();
			return;
		}

		// 튜토리얼인 경우 네트워크 업데이트 방식이 달라서 처리 
		if( MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying )
		{
			// The tutorial path never asks the server for the spin; TutorialSpin supplies both the
			// wait and the result.
			StartCoroutine(TutorialSpin());
			return;
		}

		// Spin type 1 asks for a free spin and 2 for a paid one; the response arrives in
		// waitNetworkClaim.
		NetRequestValentineEventSpin.Request(
			( spinPrice <= 0? 1:2 ), 
			data.event_info.user_tier, 
			waitNetworkClaim);
	}

	IEnumerator TutorialSpin() // 튜토리얼 진행 
	{
		// Lets the idle spin run for 2 s before landing.
		yield return new WaitForSeconds(2f);

		onNetwork = false;

		int resultIndex = 5;
		StopRouletteTween();

		if (rouletteBody && selectBar)
		{
			rouletteBody.transform.localRotation = Quaternion.identity;
			selectBar.transform.localRotation = Quaternion.identity;

			DG.Tweening.Ease ease = Ease.OutCirc;

			// Target angle: 360 × 10 full turns plus 5 × 45 = 225 for the slot gives 3825 degrees.
			// A random offset within ±17.5 degrees keeps the stop inside the slot, 5 degrees clear
			// of each edge. 360 / MaxItem is integer division, which is exact here because 8
			// divides 360.
			rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, (360 * numOfRotation) + (resultIndex * (360 / MaxItem)) + Random.Range(-(360f / MaxItem / 2 - 5), (360f / MaxItem / 2 - 5))), duration, RotateMode.LocalAxisAdd)
				.SetEase(ease)
				.OnComplete(doTutorialSpinResult);

			Sequence seq = DOTween.Sequence();
			// The pointer ticks 36 degrees per slot passed: with the default values that is 10 × 8
			// + 5 = 85 ticks of 0.0625 s each, followed by one swing back of 36 degrees.
			seq.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36), 0.0625f, RotateMode.LocalAxisAdd).SetLoops(numOfRotation * MaxItem + resultIndex));
			seq.SetEase(ease);
			seq.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, 36), 0.0625f, RotateMode.LocalAxisAdd));
			seq.Play();

			SoundSFX.Play("SR_Lobby_wheel_end");
		}

	}


	private void doTutorialSpinResult()
	{
		StartCoroutine(waitTutorialSpinResult());
	}

	IEnumerator waitTutorialSpinResult()
	{
		// After the 0.5 s pause, SpinClose unlocks the flags first, so its call to OnEventClose
		// actually closes the popup.
		yield return new WaitForSeconds(0.5f);

		SpinClose();

		PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		PacketDataEventSpinInfo resultSpinInfo = null;
		// Finds the spin_no 6 entry among the slots of the current price type. Without one, the
		// tutorial ends with no reward and no completion request.
		for( int i = 0; i < data.event_info.spin_info.Length; i ++ )
		{
			if( spinPrice <= 0 && data.event_info.spin_info[ i ].spin_type == 1 )
				continue;
			if( spinPrice > 0 && data.event_info.spin_info[ i ].spin_type == 0 )
				continue;

			if( data.event_info.spin_info[ i ].spin_no == tutorial_Result )
			{
				resultSpinInfo = data.event_info.spin_info[ i ];
			}
		}

		if(resultSpinInfo == null)
		{
			yield break;
		}

		// The response handler is empty, so the tutorial flag is set locally right away.
		NetRequestValentineTutorialComplete.Request( WaitNetworkValentineTutorialComplete );

		// 튜토리얼 완료체크
		data.event_info.valentine_user_tutorial_yn = "y";

		// 보상 처리
		System.Collections.Generic.List<RewardItemData> rewardList = new System.Collections.Generic.List<RewardItemData>();
		// Up to three rewards; a reward with amount 0 is skipped. Each one is granted locally and
		// also listed for the reward popup.
		if( resultSpinInfo.reward_amount_1 > 0 )
		{
			rewardList.Add( new RewardItemData((ServerItemIndex)resultSpinInfo.reward_index_1, resultSpinInfo.reward_amount_1));
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)resultSpinInfo.reward_index_1, resultSpinInfo.reward_amount_1, itemEarnedBy);
		}
		if( resultSpinInfo.reward_amount_2 > 0 )
		{
			rewardList.Add( new RewardItemData((ServerItemIndex)resultSpinInfo.reward_index_2, resultSpinInfo.reward_amount_2));
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)resultSpinInfo.reward_index_2, resultSpinInfo.reward_amount_2, itemEarnedBy);
		}
		if( resultSpinInfo.reward_amount_3 > 0 )
		{
			rewardList.Add( new RewardItemData((ServerItemIndex)resultSpinInfo.reward_index_3, resultSpinInfo.reward_amount_3));
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)resultSpinInfo.reward_index_3, resultSpinInfo.reward_amount_3, itemEarnedBy);
		}
		// ReOpenSpin is given to the reward popup as its callback and opens this spin popup again.
		PopupRewardItems popupData = MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupRewardItems, true, ReOpenSpin ) as PopupRewardItems;
		if( popupData )
		{
			popupData.SetData( rewardList.ToArray() );
		}
	}

	private void waitNetworkClaim( ResPacketValentineEventSpin res )
	{
		// Clearing onNetwork stops the idle loop from restarting once its current turn ends.
		onNetwork = false;
		// A missing or failed response unlocks and closes the popup, then shows the
		// connection-lost popup.
		if( res == null || res.m_EVENT_SPIN == null || res.m_EVENT_SPIN.myinfo == null || res.IsError() )
		{
			SpinClose();
			MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupConnectionLost );
			return;
		}
		resultNetData = res;

		// The server's spin_no is 1-based; spin_no 3, for example, lands on index 2, which is 90
		// degrees past the full turns.
		int resultIndex = res.m_EVENT_SPIN.spin_no - 1;

		StopRouletteTween();

		if (rouletteBody && selectBar)
		{
			rouletteBody.transform.localRotation = Quaternion.identity;
			selectBar.transform.localRotation = Quaternion.identity;

			DG.Tweening.Ease ease = Ease.OutCirc;

			// The same landing tween as the tutorial spin, using the slot index sent by the
			// server.
			rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, (360 * numOfRotation) + (resultIndex * (360 / MaxItem)) + Random.Range(-(360f / MaxItem / 2 - 5), (360f / MaxItem / 2 - 5))), duration, RotateMode.LocalAxisAdd)
				.SetEase(ease)
				.OnComplete(doSpinResult);

			Sequence seq = DOTween.Sequence();
			seq.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36), 0.0625f, RotateMode.LocalAxisAdd).SetLoops(numOfRotation * MaxItem + resultIndex));
			seq.SetEase(ease);
			seq.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, 36), 0.0625f, RotateMode.LocalAxisAdd));
			seq.Play();

			SoundSFX.Play("SR_Lobby_wheel_end");
		}
	}

	private void doSpinResult()
	{
		StartCoroutine(waitSpinResult());
	}

	IEnumerator waitSpinResult()
	{
		yield return new WaitForSeconds(0.5f);

		SpinClose();

		
		// Without a stored server result, the popup closes and no rewards are given.
		if(resultNetData == null)
		{
			yield break;
		}
		PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		// The coin total is taken from the server, and the difference decides whether a
		// coin-earned event fires. For example, 100 before and 80 from the server gives −20, so no
		// event is sent; 130 gives +30.
		int	userCoinBefore = MonoSingleton<PlayerDataManager>.Instance.Coin;
		MonoSingleton<PlayerDataManager>.Instance.SetCoin(resultNetData.m_EVENT_SPIN.myinfo.coin);
		int getCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - userCoinBefore;
		// Keeps the local free-spin gauge in step with the server, so the next GetSpinPrice sees
		// the new count.
		data.event_info.lovely_friend_action_count = resultNetData.m_EVENT_SPIN.lovely_friend_action_count;
		// The level id is sent only from the game scene; anywhere else it is -1.
		int gid		= ( MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game )? MapData.main.gid : -1;
		if(getCoin > 0)
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned( gid, userCoinBefore, getCoin, MonoSingleton<PlayerDataManager>.Instance.Coin, itemEarnedBy );

		//++ Coin Consume
		if( spinPrice > 0 )
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinConsumed( 3, gid, userCoinBefore, resultNetData.m_EVENT_SPIN.myinfo.coin, AppEventManager.CoinCategory.ValentineDaySpin, "Valentine Day Spin" );

		SendAppEventSpin();

		//++ Reward Process
		RewardItemData[] rewards = new RewardItemData[ resultNetData.m_EVENT_SPIN.reward_list.Length ];
		// Each server reward is granted locally and collected for the reward popup.
		for( int i = 0; i < resultNetData.m_EVENT_SPIN.reward_list.Length; i ++ )
		{
			rewards[i] = new RewardItemData((ServerItemIndex)resultNetData.m_EVENT_SPIN.reward_list[ i ].reward_index, resultNetData.m_EVENT_SPIN.reward_list[ i ].reward_amount );
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem( rewards[i].item_index, rewards[i].value, itemEarnedBy );
		}
		//++ Popup Reward Item
		PopupRewardItems popupData = MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupRewardItems, true, ReOpenSpin ) as PopupRewardItems;
		if( popupData )
		{
			popupData.SetData( rewards );
		}
	}

	private void SpinClose()
	{
		// Both flags must be cleared before calling OnEventClose, which does nothing while
		// enableButton is false.
		isSpin = false;
		enableButton = true;
		MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();
		OnEventClose();
	}

	private void ReOpenSpin()
	{
		MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupValentineEventSpin );
	}

	//Function Loop Callback
	private void TweenLoopRotateCallback()
	{
		// Runs when each 1-second idle turn ends, and chains another turn only while the result is
		// still pending.
		if (onNetwork)
		{
			DoRotateBoardTween();
		}
	}

	private void StopRouletteTween()
	{
		// Only playing tweens are killed; finished or already killed ones are left alone.
		if (tweenBody != null && tweenBody.IsPlaying())
		{
			tweenBody.Kill();
		}

		if (tweenSelectBar != null && tweenSelectBar.IsPlaying())
		{
			tweenSelectBar.Kill();
		}

		if (loopSound)
		{
			loopSound.Stop();
		}
	}

	//Function Loop Rotate
	private void DoRotateBoardTween()
	{
		StopRouletteTween();

		// Eight full turns in 1 s with linear easing, so chained loops keep a steady speed.
		int rotateCount = 8;

		rouletteBody.transform.localRotation = Quaternion.identity;
		tweenBody = rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, (360 * rotateCount)), 1f, RotateMode.LocalAxisAdd)
			.SetEase(Ease.Linear)
			.OnComplete(TweenLoopRotateCallback)
			.SetDelay(0.01f);

		selectBar.transform.localRotation = Quaternion.identity;
		// The pointer makes 64 alternating 36-degree legs (8 × 8) of 1/64 s each, so it finishes
		// together with the wheel's 1 s turn.
		tweenSelectBar = selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36), 1f / ((float)(rotateCount * 8)), RotateMode.Fast)
			.SetLoops(rotateCount * 8, LoopType.Yoyo)
			.SetEase(Ease.Linear)
			.SetDelay(0.01f);

		// Kept so that StopRouletteTween can stop the looping sound.
		loopSound = SoundSFX.Play("SR_Lobby_wheel_loop");
	}

	//override pop close
	public override void OnEventClose()
	{
		// Closing is refused while a spin is in progress.
		if (enableButton)
		{
			base.OnEventClose();
		}
	}

	public void SendAppEventSpin()
	{
		if( resultNetData == null )
			return;

		int spinCount				= resultNetData.m_EVENT_SPIN.spin_no;
		PacketDataEventValentineSpinReward[]	rewards		= resultNetData.m_EVENT_SPIN.reward_list;

		int	distanceFromSpark		= NetRequestAppEventManager.GetAppEvent( NetRequestAppEventType.Lovely_Friend_Request );
		int	spentCoinOnTodayEvent	= NetRequestAppEventManager.GetAppEvent( NetRequestAppEventType.Valentine_Spin );

		// Sends one collected event per reward item, then sets the Valentine_Spin event record.
		for( int i = 0; i < rewards.Length; i ++ )
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventValentineSpinCollected( distanceFromSpark, spinPrice, spinCount, (ServerItemIndex)rewards[i].reward_index, rewards[i].reward_amount, spentCoinOnTodayEvent );
		}

		NetRequestAppEventManager.SendAppEventSet( NetRequestAppEventType.Valentine_Spin );
	}

	private void WaitNetworkValentineTutorialComplete(ResPackettValentineTutorialComplete res) {}

	private void Update()
	{
		
		// Once the end time has passed, the text keeps its last value.
		System.TimeSpan dateCount = endDateTime - System.DateTime.UtcNow;
		if( dateCount.TotalSeconds > 0 )
		{
			TextRemainTime.text = Utils.GetTimeFormat( (int)dateCount.TotalSeconds );
		}
	}
}
