/*
 * Runs a step-spin reward popup: an eight-slot prize wheel for the player's current step, plus two
 * side panels that preview the following steps. Start checks the server reward table, fills all
 * three wheels and picks a free or ad spin cost. OnPressSpin starts a looping spin and a network
 * request, and waitNetworkClaim then applies the reward and eases the wheel onto the winning slot.
 * waitSpinResult opens the reward popup and sets afterRewardPopup. When the component is enabled
 * again, OnEnableCoroutine slides the popup sideways to one preview panel, or closes it. Static
 * fields carry tutorial and analytics state between instances.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupStepSpinReward : Popup, IAppEventAdWatchingFunnel
{
	/// <summary>
	/// Number of wheel slots, so each slot spans 360/8 = 45 degrees; Start refuses to show the
	/// wheel unless the table has exactly this many entries for the current step.
	/// </summary>
	private static readonly int MaxItem = 8;

	/// <summary>
	/// Static, so the open time and reward flag outlive one popup instance; Start resets the reward
	/// flag and stamps the time, and OnEventClose reads both for the close event.
	/// </summary>
	private static float appEventPopupOpenTime									= 0f;
	private static bool	appEventRewardCollectablePopupOpenTime					= false;
	private static bool	appEventReceivedReward										= false;
	/// <summary>
	/// Length in seconds of the final easing spin that lands on the server's chosen slot.
	/// </summary>
	private float duration = 10f;
    public RectTransform BGRectTransform;
    private AudioSource	loopSound;

	/// <summary>
	/// Guards OnPressSpin against a second press; it stays false after a successful claim, so a
	/// popup instance grants at most one spin.
	/// </summary>
	private bool enableButton = true;
	/// <summary>
	/// True only while the spin request is outstanding; TweenLoopRotateCallback keeps restarting
	/// the idle spin while it is set.
	/// </summary>
	private bool onNetwork;
	private ResPacketStepSpin resultNetData;

	public UnityEngine.GameObject rouletteBody;
	public GameObject selectBar;
	
	private Tweener tweenBody;
	private Tweener	tweenSelectBar;
	
	public UnityEngine.UI.Text textCurrentMultiply;
	public UnityEngine.UI.Text textNextMultiply;
	/// <summary>
	/// Indexed by a reward's item_order - 1, so a table entry with item_order 1..8 maps to slots
	/// 0..7.
	/// </summary>
	public UnityEngine.UI.Image[] ImageRewardItems = new UnityEngine.UI.Image[MaxItem];
	public UnityEngine.UI.Text[] TextRewardItemValues = new UnityEngine.UI.Text[MaxItem];

    public UnityEngine.GameObject prev;
    public UnityEngine.GameObject next;
    public UnityEngine.GameObject nextNormal;
    public UnityEngine.GameObject prevSpin;
    public UnityEngine.GameObject nextSpin;

    /// <summary>
    /// Scratch copies of the background offsets, rewritten every frame in Update.
    /// </summary>
    private Vector2 resizePosMin	= Vector2.zero;
	private Vector2 resizePosMax	= Vector2.zero;

	/// <summary>
	/// Whole turns the wheel makes before it settles; with 10 turns and slot index 2 the final
	/// rotation is 3600 + 90 = 3690 degrees.
	/// </summary>
	public int numOfRotation		= 10;
    /// <summary>
    /// Screen width used both to place the preview panels off screen and as the slide distance in
    /// OnEnableCoroutine.
    /// </summary>
    private float gap;

    public Image spinBg;
    public Sprite normalSpinBg;
    public Sprite coinSpinBg;
    public Sprite coinSpinRewardSpr;

    public GameObject particleRoot1;
    public GameObject particleRoot2;
    public GameObject particleRoot3;
    public Text textNextTimer;  // text in next normal spin button 
    public Text textNextNormalTimer; //text in prev spin free button

    public GameObject prevSpinButtonObj; //button go to step spin 
    public GameObject prevTimerButtonObj; //button with countdown timer
    public GameObject prevSpinAdsObj; // button when active ads 

    public GameObject nextSpinButtonObj; //button go to aboutspin 
    public GameObject nextNormalSpinButtonObj; // button go to spin 

    public Text textPrevTimer;
    
	/// <summary>
	/// Slots of the two preview wheels: "Next" shows step count % 100 + 101 and "NextNormal" shows
	/// step count % 100 + 1.
	/// </summary>
	public Image[] ImageRewardItemsForNext = new UnityEngine.UI.Image[MaxItem];
	public UnityEngine.UI.Text[] TextRewardItemValuesForNext = new UnityEngine.UI.Text[MaxItem];
	public Image[] ImageRewardItemsForNextNormal = new UnityEngine.UI.Image[MaxItem];
	public UnityEngine.UI.Text[] TextRewardItemValuesForNextNormal = new UnityEngine.UI.Text[MaxItem]; 
    /// <summary>
    /// Recorded in Start so the close event reports the step the popup opened on, even after the
    /// reward has advanced the count.
    /// </summary>
    private int stepSpinCountWhenOpened = 1;

    public AppEventManager.SpinCost spinCost;

	/// <summary>
	/// True when the spin timer had already run out at open time; sent again with the close event.
	/// </summary>
	private bool					wasCollectable			= false;
    public GameObject prefabCoinSpinChance;
	public GameObject changeToAdButtonEffectPrefab;
	/// <summary>
	/// Set once the popup has slid to a preview panel, so orientation changes stop moving the
	/// panels.
	/// </summary>
	private bool					isSpinMoved					= false;
	/// <summary>
	/// True from a press until the post-reward slide ends or the request fails; Update and
	/// OnEventClose use it to tell an active spin from an idle popup.
	/// </summary>
	private bool					isSpin						= false;
	
	public static bool				    isTutorial;
    public static bool              isTutorialAdShowing;
    /// <summary>
    /// Update reads this in tutorial mode: 1 shows the timer layout, and 2 (set by
    /// processStepSpinTutorialStep2) shows the ad button.
    /// </summary>
    public static int               tutorialStep                = 1;
    /// <summary>
    /// Set when the won reward has reward_kind 1; it selects the coin-spin reward popup and flips
    /// the slide direction.
    /// </summary>
    private bool					multiplied					= false; 
    /// <summary>
    /// Tells OnEnableCoroutine that the reward popup has been shown, so the next enable should
    /// slide or close instead of just showing the wheel.
    /// </summary>
    private bool					afterRewardPopup			= false;
    /// <summary>
    /// Static and read by Update: while true an expired timer shows the plain spin button,
    /// otherwise the ad button.
    /// </summary>
    public static bool              isSpinEnableCondition       = false;
    public static bool              isAfterSpinAd               = false; 
    /// <summary>
    /// Analytics funnel position; OnEventClose only sends the funnel event when this is neither
    /// None nor Completed.
    /// </summary>
    private AppEventManager.AdCompletedStepReached			adCompletedStepReached															= AppEventManager.AdCompletedStepReached.None;

    /// <summary>
    /// The table is scanned by key 1..Count, so a table whose keys are not consecutive from 1 can
    /// miss entries and fail the eight-item check below.
    /// </summary>
    public override void Start()
	{
        if (isTutorial)
        {
            StartCoroutine(processStepSpinTutorialStep2());
        } 
		appEventReceivedReward					= false;
        #region Exception Handling
        // Counts the table rows whose step equals the player's current step; anything other than
        // eight means the wheel can't be filled, so the popup closes and reports a lost
        // connection.
        bool isData = true;
        int readyItems = 0;
        for (int i = 1; i <= MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.Count; i++)
        {
            if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.ContainsKey(i))
            {
                if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i].step == MonoSingleton<PlayerDataManager>.Instance.stepSpinCount)
                {
                    readyItems++;
                }

            }
            
        }
        if (readyItems != MaxItem)
        {
            isData = false;
        }
        if (isData == false)
        {
            base.OnEventClose();
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
            return;
        }
        #endregion
        // Only the position within a block of 100 steps decides the cost: with adSpinStartStep 5,
        // step 3 and step 103 are free but step 7 needs an ad.
        if (MonoSingleton<PlayerDataManager>.Instance.stepSpinCount % 100 < MonoSingleton<ServerDataTable>.Instance.adSpinStartStep)
        {
            isSpinEnableCondition = true;
            spinCost = AppEventManager.SpinCost.Free;
            SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.None);
        }
        else
        {
            isSpinEnableCondition = false;
            spinCost = AppEventManager.SpinCost.AD;
            SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.Popup_Opened);
        }
        // The tutorial ad flag overrides the cost chosen above for analytics.
        if (isTutorialAdShowing)
        {
            spinCost = AppEventManager.SpinCost.Tutorial_AD;
        }
        appEventPopupOpenTime					= Time.realtimeSinceStartup;


        // Steps from 100 up count as coin spins and get the coin background and particles.
        if (MonoSingleton<PlayerDataManager>.Instance.stepSpinCount >= 100)
        {
            spinBg.sprite = coinSpinBg;
            TurnOnParticles();
        }
        else
        {
            spinBg.sprite = normalSpinBg;
            TurnOffParticles();
        }

        SetSpinPos();

        MonoSingleton<UIManager>.Instance.eventOrientation += OrientationChange;

        PacketDataSpecStepSpinReward dataSpinReward = null;
        PacketDataSpecStepSpinReward dataSpinRewardNext = null;
        PacketDataSpecStepSpinReward dataSpinRewardNextNormal = null;
        // Example: step count 5 or 105 gives nextStep 106 and nextNormalStep 6, so both previews
        // come from the same block position.
        int nextStep = MonoSingleton<PlayerDataManager>.Instance.stepSpinCount % 100 + 100 + 1;
        int nextNormalStep = MonoSingleton<PlayerDataManager>.Instance.stepSpinCount % 100 + 1;
        for (int i = 1; i <= MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.Count; i++)
		{
			// As in the check above, a key missing in 1..Count is skipped.
			if (!MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.ContainsKey(i))
				continue;
			if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i].step == MonoSingleton<PlayerDataManager>.Instance.stepSpinCount)
			{
				dataSpinReward = MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i];
				
				{
					// item_order is 1-based; an order outside 1..8 would index past the slot
					// arrays.
					int index = dataSpinReward.item_order - 1 ;
                    
                    

                    ImageRewardItems[index].enabled =true;
					TextRewardItemValues[index].enabled = true;
					
					// reward_kind 0 is an item slot; any other kind hides the icon and text and
					// places a coin-spin-chance object in the slot's parent instead.
					if (dataSpinReward.reward_kind == 0)
					{
						ImageRewardItems[index].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)dataSpinReward.item_idx, true);
						
						switch ((ServerItemIndex)dataSpinReward.item_idx)
						{
						case ServerItemIndex.BuffCandyBomb:
						case ServerItemIndex.BuffHBomb:
						case ServerItemIndex.BuffVBomb:
						case ServerItemIndex.BuffSimpleBomb:
						case ServerItemIndex.BuffRainbowBomb:
						case ServerItemIndex.UnlimitLifeTime:
							// Timed buffs and unlimited life store seconds, shown as whole
							// minutes: 900 shows as "15m", and integer division turns 90 into
							// "1m".
							TextRewardItemValues[index].text = dataSpinReward.reward_count / 60 + "m";
							break;
						default:
							TextRewardItemValues[index].text = "x " + dataSpinReward.reward_count;
							break;
						}
					}
                    else
                    {
                        ImageRewardItems[index].enabled = false;
                        TextRewardItemValues[index].enabled = false;
                        GameObject obj = Instantiate(prefabCoinSpinChance);
                        obj.transform.SetParent(ImageRewardItems[index].transform.parent);
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = new Vector3(-3, 20f, 0);

                    }
				}
			}
			// A row is tested against all three steps independently, so one pass over the table
			// fills the current wheel and both previews.
			if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i].step == nextStep)
			{
                if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.ContainsKey(i))
                {
                    dataSpinRewardNext = MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i];

                    {
                        int index = dataSpinRewardNext.item_order - 1;
                        ImageRewardItemsForNext[index].enabled = true;
                        TextRewardItemValuesForNext[index].enabled = true;

                        if (dataSpinRewardNext.reward_kind == 0)
                        {
                            ImageRewardItemsForNext[index].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)dataSpinRewardNext.item_idx, true);
                            
                            switch ((ServerItemIndex)dataSpinRewardNext.item_idx)
                            {
                                case ServerItemIndex.BuffCandyBomb:
                                case ServerItemIndex.BuffHBomb:
                                case ServerItemIndex.BuffVBomb:
                                case ServerItemIndex.BuffSimpleBomb:
                                case ServerItemIndex.BuffRainbowBomb:
                                case ServerItemIndex.UnlimitLifeTime:
                                    TextRewardItemValuesForNext[index].text = dataSpinRewardNext.reward_count / 60 + "m";
                                    break;
                                default:
                                    TextRewardItemValuesForNext[index].text = "x " + dataSpinRewardNext.reward_count;
                                    break;
                            }
                        }
                        else
                        {
                            ImageRewardItemsForNext[index].enabled = false;
                            TextRewardItemValuesForNext[index].enabled = false;
                            GameObject obj = Instantiate(prefabCoinSpinChance);
                            obj.transform.SetParent(ImageRewardItemsForNext[index].transform.parent);
                            obj.transform.localScale = Vector3.one;
                            // The preview wheels use their own offset for the coin-spin-chance
                            // object, not the one used on the main wheel.
                            obj.transform.localPosition = new Vector3(28, 25, 0);

                        }
                    }
                }
                
            }
            if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i].step == nextNormalStep)
            {
                if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.ContainsKey(i))
                {
                    dataSpinRewardNextNormal = MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i];

                    {
                        int index = dataSpinRewardNextNormal.item_order - 1;
                        ImageRewardItemsForNextNormal[index].enabled = true;
                        TextRewardItemValuesForNextNormal[index].enabled = true;

                        if (dataSpinRewardNextNormal.reward_kind == 0)
                        {
                            ImageRewardItemsForNextNormal[index].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)dataSpinRewardNextNormal.item_idx, true);
                            
                            switch ((ServerItemIndex)dataSpinRewardNextNormal.item_idx)
                            {
                                case ServerItemIndex.BuffCandyBomb:
                                case ServerItemIndex.BuffHBomb:
                                case ServerItemIndex.BuffVBomb:
                                case ServerItemIndex.BuffSimpleBomb:
                                case ServerItemIndex.BuffRainbowBomb:
                                case ServerItemIndex.UnlimitLifeTime:
                                    TextRewardItemValuesForNextNormal[index].text = dataSpinRewardNextNormal.reward_count / 60 + "m";
                                    break;
                                default:
                                    TextRewardItemValuesForNextNormal[index].text = "x " + dataSpinRewardNextNormal.reward_count;
                                    break;
                            }
                        }
                        else
                        {
                            ImageRewardItemsForNextNormal[index].enabled = false;
                            TextRewardItemValuesForNextNormal[index].enabled = false;
                            GameObject obj = Instantiate(prefabCoinSpinChance);
                            obj.transform.SetParent(ImageRewardItemsForNextNormal[index].transform.parent);
                            obj.transform.localScale = Vector3.one;
                            obj.transform.localPosition = new Vector3(28, 25, 0);


                        }
                    }
                }

            }
            // Assigned on every pass of the loop, but the value is the same each time.
            stepSpinCountWhenOpened = MonoSingleton<PlayerDataManager>.Instance.stepSpinCount;
        }
		
		// A remaining time of zero or less means the spin is collectable right now.
		int finalLeftSecTicks 					= (int)MonoSingleton<PlayerDataManager>.Instance.GetStepSpinRemainTimeSec();
		bool isWasCollectable 					= finalLeftSecTicks > 0 ? false : true;
		wasCollectable		 					= isWasCollectable;
		MonoSingleton<AppEventManager>.Instance.SendAppEventStepSpinPopupOpen(AppEventManager.m_TempBox.AutoStepSpinPopup, isWasCollectable, finalLeftSecTicks, spinCost);
		
		// Runs last, after the early return for bad data, so only a filled popup reaches the base
		// start-up.
		base.Start();
	}

    

    void TurnOffParticles()
    {
        particleRoot1.SetActive(false);
        particleRoot2.SetActive(false);
        particleRoot3.SetActive(false);


    }
    void TurnOnParticles()
    {
        particleRoot1.SetActive(true);
        particleRoot2.SetActive(true);
        particleRoot3.SetActive(true);

    }
    public void OnPressNextSpin()
    {
        OnEventClose();
        
    }

	/// <summary>
	/// The idle spin starts before the request goes out, so the wheel is already turning while the
	/// server picks the reward.
	/// </summary>
	public void OnPressSpin()
	{
		if (!enableButton)
			return;
		
		isSpin = true;

		MonoSingleton<PopupManager>.Instance.DisableBackCloseEvent();
		// Back-close stays disabled until waitNetworkClaim fails or OnEnableCoroutine finishes the
		// slide.
		enableButton = false;

		DoRotateBoardTween();
		
		// Set before the request, so the first idle loop that ends before the reply restarts
		// itself.
		onNetwork = true;
		NetRequestStepSpin.Request(MonoSingleton<PlayerDataManager>.Instance.stepSpinCount, waitNetworkClaim);
	}

	/// <summary>
	/// Callback for the spin request. On a valid reply it applies the reward locally and animates
	/// to the server's slot; otherwise it restores the buttons and opens the connection-lost popup.
	/// </summary>
	private void waitNetworkClaim(ResPacketStepSpin res)
	{
		// Cleared on every reply, so the idle spin stops restarting after its current one-second
		// loop, success or not.
		onNetwork = false;
		
		// The reply, its spin body and its reward must all be present and without error before
		// anything is applied.
		if (res != null && res.m_STEP_SPIN != null && res.m_STEP_SPIN.step_spin_reward != null && !res.IsError())
		{
			this.resultNetData = res;		
			// Left false on success, so the wheel can't be spun again while the result animates or
			// afterwards.
			enableButton = false;

			int targetItemIndex = res.m_STEP_SPIN.step_spin_reward.item_order - 1;

			// Kills the idle tweens before the rotations are reset, so two tweens don't fight over
			// the same transforms.
			StopRouletteTween();
			if (rouletteBody && selectBar)
			{
				if (resultNetData != null)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventStepSpinCollected(AppEventManager.m_TempBox.AutoStepSpinPopup, resultNetData.m_STEP_SPIN.step_spin_reward.item_order, resultNetData.m_STEP_SPIN.step_spin_reward.item_idx, resultNetData.m_STEP_SPIN.step_spin_reward.reward_count, resultNetData.m_STEP_SPIN.step_spin_reward.reward_count, spinCost);
					MonoSingleton<PlayerDataManager>.Instance.SetCoin(resultNetData.m_STEP_SPIN.myinfo.coin);

                    AppEventManager.ItemEarnedBy earnedSpinTypeForEvent;

                    // Defaults to the bonus source and switches to the tutorial source only while
                    // the tutorial flag is set; the flag is then cleared, so the tutorial applies
                    // to one spin.
                    earnedSpinTypeForEvent = AppEventManager.ItemEarnedBy.Step_Spin_Bonus;

					
					if (isTutorial)
                    {
                        earnedSpinTypeForEvent = AppEventManager.ItemEarnedBy.Step_Spin_Tutorial;
                    }
                    isTutorial = false;
					MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)resultNetData.m_STEP_SPIN.step_spin_reward.item_idx, resultNetData.m_STEP_SPIN.step_spin_reward.reward_count, earnedSpinTypeForEvent);
					bool isMulti = false;
					// reward_kind 1 marks a coin-spin-chance win, passed on so the player's step
					// advances the multiplied way.
					if (resultNetData.m_STEP_SPIN.step_spin_reward.reward_kind == 1)
					{
						isMulti = true;
					}

					// Runs after the reward, so stepSpinCount read later in waitSpinResult and
					// OnEnableCoroutine is the value after this call.
					MonoSingleton<PlayerDataManager>.Instance.NextStepSpin(isMulti);   
				}

				// Rotations are zeroed so the added angle below lands on the slot exactly: slot
				// index times 45 degrees from the starting pose.
				rouletteBody.transform.localRotation = Quaternion.identity;
				selectBar.transform.localRotation = Quaternion.identity;
				
				Ease ease = Ease.OutCirc;

                // Only this tween's completion moves on to the result, via doSpinResult.
                rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, (360 * numOfRotation) + (targetItemIndex * 45) /* (360/8)*/), duration, RotateMode.LocalAxisAdd).SetEase(ease).OnComplete(doSpinResult);

                Sequence sequence = DOTween.Sequence();
				// The bar ticks once per 45-degree slot passed: 8 ticks per turn plus one per slot
				// of offset, e.g. 10 turns to slot index 2 gives 82 ticks.
				sequence.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36), 0.125f, RotateMode.LocalAxisAdd).SetLoops(numOfRotation * 8 + targetItemIndex));
				sequence.SetEase(ease);
				// A final opposite 36-degree step after the ticks.
				sequence.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, 36), 0.125f, RotateMode.LocalAxisAdd));
				sequence.Play();
                SoundSFX.Play("SR_Lobby_wheel_end");
			}
		}
		else
		{
			//show connection popup
			isSpin = false;

			MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();

			// Re-enabled so the player can press spin again after the failure.
			enableButton = true;

			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
		}
	}


    /// <summary>
    /// Tween callback that hands off to a coroutine, so the reward popup opens after a short pause.
    /// </summary>
    void doSpinResult()
	{
		StartCoroutine(waitSpinResult());
	}
	private IEnumerator waitSpinResult()
	{
		// Half-second pause between the wheel stopping and the reward popup.
		yield return new WaitForSeconds(0.5f);

		// Marks the reward as received, so OnEventClose skips the banner and close counter.
		appEventReceivedReward = true;
		
		if (resultNetData != null)
		{
			// stepSpinCount has already been advanced by NextStepSpin, so this fires when the
			// count is now 4.
			if(MonoSingleton<PlayerDataManager>.Instance.stepSpinCount - 1 == 3)
			{
				MonoSingleton<AppEventManager>.Instance.AppsFlyerAppEvent("step_spin_03", new System.Collections.Generic.Dictionary<string, string>());
			}
			
			// multiplied is read again when the popup is next enabled, where it picks the slide
			// direction.
			if (resultNetData.m_STEP_SPIN.step_spin_reward.reward_kind == 1)
			{
				multiplied = true;
			}
			afterRewardPopup = true;
			MonoSingleton<QuestManager>.Instance.Process(QuestType.RunTheRoulette, false);
			
			// The reward popup shows item and count for item wins, or the coin-spin layout for
			// reward_kind 1.
			PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;

			if (popup)
			{
				if (multiplied == false)
				{
					popup.SetData(resultNetData.m_STEP_SPIN.step_spin_reward.item_idx, resultNetData.m_STEP_SPIN.step_spin_reward.reward_count, resultNetData.m_STEP_SPIN.step_spin_reward.reward_count);
				}
				else
				{
					popup.SetDataForCoinSpin();
				}
			}
			
			MonoSingleton<LobbyManager>.Instance.SetStepSpinImage();			
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(OnEnableCoroutine());
	}
        
    /// <summary>
    /// Tutorial timing: the ad-button effect appears 0.2 s after start, and 0.6 s later
    /// tutorialStep becomes 2, which switches Update to the ad layout.
    /// </summary>
    public IEnumerator processStepSpinTutorialStep2()
    {
        yield return new WaitForSeconds(0.2f);
        ShowChangeToAdButtonEffect();
        yield return new WaitForSeconds(0.6f);
        // Static, so later popup instances start in the ad layout until something resets it.
        tutorialStep = 2;
    }
	public IEnumerator OnEnableCoroutine()
	{
        // The first-tutorial blocker starts only while its pref is unset and the player is on step
        // 1.
        if (ObscuredPrefs.GetInt("StepSpinFirstTutorial", 0) == 0 && MonoSingleton<PlayerDataManager>.Instance.stepSpinCount == 1)
        {
            MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.StepSpin);
        }
		// Only acts when the reward popup has been shown; a first enable just runs the blocker
		// check above.
		if (afterRewardPopup)
		{
            // Slides to a preview when the block position is still within maxStepSpinCount; past
            // that there is no next wheel, so the popup closes.
            if (MonoSingleton<PlayerDataManager>.Instance.stepSpinCount % 100 <= MonoSingleton<ServerDataTable>.Instance.maxStepSpinCount)
            {
                yield return new WaitForSeconds(0.5f);
                // SetSpinPos put nextNormal at -gap and next at +gap, so moving the popup by +gap
                // brings nextNormal to the centre and moving by -gap brings next; coin-spin wins
                // therefore show the coin-spin preview.
                float moveGap = gap;
                if (multiplied)
                {
                    moveGap = -gap;
                }
                // Set before the tween starts, so an orientation change mid-slide doesn't move the
                // panels.
                isSpinMoved = true;
                transform.DOLocalMove(new Vector3(moveGap, 0, 0), 2f).OnComplete(delegate ()
                {
                    isSpinEnableCondition = false;
                    // Opens the coin-spin tutorial once, when its pref is unset, the player has
                    // watched no ads and the step count is exactly 102.
                    if (ObscuredPrefs.GetInt("StepSpinTutorial", 0) == 0 && MonoSingleton<PlayerDataManager>.Instance.adsCount == 0 && MonoSingleton<PlayerDataManager>.Instance.stepSpinCount == 102 )
                    {
                        MonoSingleton<PopupManager>.Instance.CloseAllPopup(false);
                        isTutorialAdShowing = true;
                        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCoinSpinTutorial);
                    }
                    return;
                }
                );
                
                // Waits out the 2 s slide before re-enabling back-close, so the player can't close
                // the popup mid-move.
                yield return new WaitForSeconds(2f);
                isSpin = false;           
                MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();
                
            }
            else
            {
                // Short pause, then resets the spin flags and closes when no further step remains.
                yield return new WaitForSeconds(0.1f);
                isSpin = false;
                isSpinEnableCondition = false;
                OnEventClose();
            }
        }

        yield break;
	}
	
	/// <summary>
	/// Ends any tutorial blocker started in OnEnableCoroutine when the popup goes inactive.
	/// </summary>
	private void OnDisable()
	{
		MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.Complete();
	}
	
	/// <summary>
	/// Only tweens still playing are killed; finished tweens and a missing sound are skipped.
	/// </summary>
	void StopRouletteTween()
	{
		if (tweenBody != null && tweenBody.IsPlaying())	
			tweenBody.Kill();
		
		if (tweenSelectBar != null && tweenSelectBar.IsPlaying())
			tweenSelectBar.Kill();

		if (loopSound)
			loopSound.Stop();
	}
	
	/// <summary>
	/// Idle spin during the request: one second per loop, restarted by TweenLoopRotateCallback
	/// while onNetwork stays true.
	/// </summary>
	void DoRotateBoardTween()
	{
		StopRouletteTween();
		
		// Loop count: the body turns 8 × 360 = 2880 degrees per second, and the bar gets 8 × 8 =
		// 64 yoyo ticks of 1/64 s, so both finish together.
		int loopDuration = 8;
		
		rouletteBody.transform.localRotation = Quaternion.identity;
		// The completion callback is what chains the next loop; without it the idle spin would
		// stop after one second.
		tweenBody = rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, (360 * loopDuration)), 1f, RotateMode.LocalAxisAdd).OnComplete(TweenLoopRotateCallback).SetEase(Ease.Linear)
			.SetDelay(0.01f);
		
		selectBar.transform.localRotation = Quaternion.identity;
		// Yoyo loops swing the bar between 0 and -36 degrees instead of turning it further.
		tweenSelectBar = selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36f), 1f/(loopDuration * 8), RotateMode.Fast).SetLoops(loopDuration * 8, LoopType.Yoyo).SetEase(Ease.Linear)
			.SetDelay(0.01f);


        loopSound = SoundSFX.Play("SR_Lobby_wheel_loop");
    }

    /// <summary>
    /// Keeps the idle spin going until waitNetworkClaim clears onNetwork; a loop that ends after
    /// the reply does nothing.
    /// </summary>
    void TweenLoopRotateCallback()
	{
		if (onNetwork == true)
		{
			DoRotateBoardTween();
		}
	}
    void Update()
    {
        // Runs every frame: in landscape the background gets no horizontal offset, in portrait it
        // reaches 100 units past each side.
        resizePosMin = BGRectTransform.offsetMin;
        resizePosMax = BGRectTransform.offsetMax;

        if (Screen.width > Screen.height)
        {
            resizePosMin.x = 0;
            resizePosMax.x = 0;
        }
        else
        {

            resizePosMin.x = -100;
            resizePosMax.x = 100;


        }


        BGRectTransform.offsetMin = resizePosMin;
        BGRectTransform.offsetMax = resizePosMax;

        // Same remaining-time source as Start and OnEventClose; the button layout below is rebuilt
        // from it every frame.
        int finalLeftSecTicks = (int)MonoSingleton<PlayerDataManager>.Instance.GetStepSpinRemainTimeSec();

        if (!isTutorial)
        {
            // Timer layout while the cooldown runs and no spin is active; a spin in progress shows
            // the ready layout even with time left.
            if (finalLeftSecTicks > 0 && !isSpin)
            {
                prevSpinButtonObj.SetActive(false);
                prevTimerButtonObj.SetActive(true);
                string leftSecStr = Utils.GetTimeFormat((int)finalLeftSecTicks);
                textNextTimer.text = leftSecStr;
                textPrevTimer.text = leftSecStr;
                textNextNormalTimer.text = leftSecStr;

                prevSpinAdsObj.SetActive(false);
                // The spin button ends up active in this branch beside the timer, with the ad
                // button hidden.
                prevSpinButtonObj.SetActive(true);

            }
            else
            {

                // With the cooldown over, the ad button shows unless the spin is currently free
                // (isSpinEnableCondition) or isAfterSpinAd is set.
                if (isSpinEnableCondition == false && isAfterSpinAd == false)
                {
                    prevSpinAdsObj.SetActive(true);
                    prevSpinButtonObj.SetActive(false);

                }
                else
                {

                    prevSpinAdsObj.SetActive(false);
                    prevSpinButtonObj.SetActive(true);
                }
                // The timer button is hidden whenever the spin is ready; textPrevTimer keeps its
                // last text.
                prevTimerButtonObj.SetActive(false);

                textNextTimer.text = string.Empty;
                textNextNormalTimer.text = string.Empty;
            }
        } else
        {
            // In tutorial mode the layout follows tutorialStep, not the remaining time; any other
            // step value leaves the buttons as they are.
            if (tutorialStep == 2)
            {
                prevSpinAdsObj.SetActive(true);
                prevSpinButtonObj.SetActive(false);

                prevTimerButtonObj.SetActive(false);

                textNextTimer.text = string.Empty;
                textNextNormalTimer.text = string.Empty;

            } else if (tutorialStep == 1)
            {
                prevTimerButtonObj.SetActive(true);
                string leftSecStr = Utils.GetTimeFormat((int)finalLeftSecTicks);
                textNextTimer.text = leftSecStr;
                textPrevTimer.text = leftSecStr;
                textNextNormalTimer.text = leftSecStr;

                prevSpinAdsObj.SetActive(false);
                prevSpinButtonObj.SetActive(true);
            } 
            
        }
    }
    /// <summary>
    /// Close path for the normal close and the bad-data close in Start. It reports analytics and
    /// counts a close only when the spin was ready and untouched.
    /// </summary>
    public override void OnEventClose()
    {
        MonoSingleton<LobbyManager>.Instance.AfterStepSpinClose();
        base.OnEventClose();
        int finalLeftSecTicks = (int)MonoSingleton<PlayerDataManager>.Instance.GetStepSpinRemainTimeSec();
        // Without a received reward the lobby banner opens, and a close while the spin was ready
        // and idle raises stepSpinCloseCount.
        if (!appEventReceivedReward)
        {
            MonoSingleton<LobbyManager>.Instance.OpenUpdateBannerAfterDailySpin();
            if (finalLeftSecTicks == 0 && !isSpin)
            {
                MonoSingleton<PlayerDataManager>.Instance.stepSpinCloseCount++;
            }
        }
        // Time open is rounded to three decimals, e.g. 12.34567 s is reported as 12.346.
        MonoSingleton<AppEventManager>.Instance.SendAppEventStepSpinPopupClose(AppEventManager.m_TempBox.AutoStepSpinPopup, wasCollectable, appEventReceivedReward, (float)System.Math.Round(Time.realtimeSinceStartup - appEventPopupOpenTime, 3), stepSpinCountWhenOpened, spinCost);
        // The ad funnel is reported only when spin ads exist and are enabled, the timer has run
        // out and the funnel has started but not completed.
        if (MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.ContainsKey(AdRewardType.Spin) && MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Spin].IsEnableAd() && finalLeftSecTicks == 0 && adCompletedStepReached != AppEventManager.AdCompletedStepReached.None && adCompletedStepReached != AppEventManager.AdCompletedStepReached.Completed)
        {
            SendAppEventAdWatchingFunnel(MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached);
            isTutorialAdShowing = false;
        }
        // Cleared on every close, funnel or not, so the tutorial ad flag doesn't carry into the
        // next popup.
        isTutorialAdShowing = false;
    }
    /// <summary>
    /// Stores the step as the new funnel position before sending, so later checks in OnEventClose
    /// see it.
    /// </summary>
    public void SendAppEventAdWatchingFunnel(int beforeLife, AppEventManager.AdCompletedStepReached step)
    {
        adCompletedStepReached = step;
        AppEventManager.AdAccessedBy accessWay = AppEventManager.AdAccessedBy.StepSpinPopup;
        if (isTutorialAdShowing)
        {
            accessWay = AppEventManager.AdAccessedBy.StepSpinTutorialPopup;
        }
        // Elapsed time since the shared funnel timestamp, cut to whole seconds by the int cast.
        MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel(step,
            (int)(System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds,
            beforeLife,
            MonoSingleton<PlayerDataManager>.Instance.Coin,
            AdRewardType.Spin,
            3,
            accessWay);
    }

    /// <summary>
    /// Start seeds the funnel with None for free spins or Popup_Opened for ad spins.
    /// </summary>
    public void SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached step)
    {
        adCompletedStepReached = step;
    }

    /// <summary>
    /// The effect is parented to the popup and made the last sibling, so Unity UI draws it over the
    /// other children.
    /// </summary>
    public void ShowChangeToAdButtonEffect()
    {
        GameObject obj = GameObject.Instantiate(changeToAdButtonEffectPrefab);
        obj.transform.SetParent(transform);
        obj.transform.SetAsLastSibling();
        obj.transform.localPosition = Vector3.zero;
        StartCoroutine(processShowChangeToAdButtonEffect(obj));
    }
    /// <summary>
    /// Removes the effect after 1.9 s, which is longer than the tutorial's 0.8 s switch to step 2.
    /// </summary>
    IEnumerator processShowChangeToAdButtonEffect(GameObject obj)
    {

        yield return new WaitForSeconds(1.9f);

        Destroy(obj);
    }

	/// <summary>
	/// Removes the orientation handler that Start added, so a destroyed popup isn't called back.
	/// </summary>
	private void OnDestroy()
	{
		MonoSingleton<UIManager>.Instance.eventOrientation -= OrientationChange;
	}

    /// <summary>
    /// Places the two preview panels one screen width off each side; OnEnableCoroutine slides by
    /// the same gap.
    /// </summary>
    void SetSpinPos()
    {
        gap = MonoSingleton<PopupManager>.Instance.GetPopupScreenWidth();
        next.transform.localPosition = new Vector3(gap, 0, 0);
        nextNormal.transform.localPosition = new Vector3(-gap, 0, 0);
    }

	/// <summary>
	/// Re-measures the screen width after rotation until the popup has slid, after which moving the
	/// panels would shift the one on show.
	/// </summary>
	void OrientationChange(ScreenOrientation orientation)
	{
		if (isSpinMoved)
		{
			return;
		}
        SetSpinPos();
    }
}
