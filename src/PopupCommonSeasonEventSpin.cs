/*
 * Runs the seasonal event roulette. On enable and start it skins the wheel, reward slots and price
 * button for the current season event. A spin request keeps the wheel turning in one-second loops
 * until the server answers, and the 1-based slot in the answer decides where the wheel decelerates
 * to. When that tween ends, the coin balance, rewards, analytics events and reward popup are
 * applied. The static isSpin and the enableButton flag block repeat presses and closing while a
 * spin is in flight, and SpinClose clears them.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PopupCommonSeasonEventSpin : Popup
{
    int spinPrice;

    /// <summary>
    /// Hold the idle-loop tweens started by DoRotateBoardTween; the final result tweens are not
    /// stored here.
    /// </summary>
    Tweener tweenBody;
    Tweener tweenSelectBar;
    AudioSource loopSound;

    private static readonly int MaxItem = 8;
    public ItemsValentineSpinReward[] rewardItems;
    public Text TextSpinPrice;

    ResPacketCommonSeasonEventSpin resultNetData;

    public GameObject freeSpinButton;
    public GameObject couponSpinButton;

    public Image couponSpinIcon;

    /// <summary>
    /// True between sending the spin request and receiving its answer; while it is set, each
    /// finished idle loop starts another one.
    /// </summary>
    bool onNetwork = false;

    public GameObject rouletteBody;
    public GameObject selectBar;

    public int numOfRotation = 10;
    public float duration = 5f;

    const int tutorial_Result = 6;

    System.DateTime endDateTime;
    public Text TextRemainTime;

    public Sprite[] spinPieceSprite1;//회색
    public Sprite[] spinPieceSprite2;//그림
    public Sprite[] spinPieceSprite3;//색칠

    public GameObject[] iconObjs;
    public GameObject[] iconDecoObjs;

    public Sprite selectBarNormalSprite;
    public Sprite selectBarPurpleSprite;

    private bool enableButton = true;

    /// <summary>
    /// Static, so it is shared by every instance of this popup and keeps its value across closing
    /// and reopening; only SpinClose resets it.
    /// </summary>
    public static bool isSpin;

    /// <summary>
    /// Shows only the icon and decoration at index and hides all others; index must be valid for
    /// both iconObjs and iconDecoObjs.
    /// </summary>
    public void Refresh(int index)
    {
        for (int i = 0; i < iconObjs.Length; i++)
        {
            iconObjs[i].SetActive(false);
        }

        iconObjs[index].SetActive(true);

        for (int i = 0; i < iconDecoObjs.Length; i++)
        {
            iconDecoObjs[i].SetActive(false);
        }

        iconDecoObjs[index].SetActive(true);
    }

    /// <summary>
    /// Attribution sent with coin and item rewards; OnEnable replaces it by event index, and for
    /// indexes outside 5 to 9 the initializer value stays.
    /// </summary>
    AppEventManager.ItemEarnedBy itemEarnedBy = AppEventManager.ItemEarnedBy.Saint_Patricks_Day_Spin;

    public override void OnEnable()
    {
        base.OnEnable();

        PacketDataEvent currentSeasonalEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

        // With the tutorial flag at "y" the coupon counter is shown, matching GetSpinPrice, which
        // then charges coupons.
        if(currentSeasonalEvent.event_info.seasonal_user_tutorial_yn == "y")
        {
            MonoSingleton<UIManager>.Instance.SetCouponCurrencyMenuLayer(true, UIManager.CouponPositionType.Position1);
        }
        else
        {
            MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
        }

        int seasonalEventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();

        // Event indexes 5 to 9 map to icon sets 0 to 4; any other index falls back to set 0.
        int refreshIndex = 0;
        switch (seasonalEventIndex)
        {
            case 5: // 성 패트릭스 이벤트
                itemEarnedBy = AppEventManager.ItemEarnedBy.Saint_Patricks_Day_Spin;
                refreshIndex = 0;
                break;
            case 6: // 부활절 Easter Sunday
                itemEarnedBy = AppEventManager.ItemEarnedBy.Easter_Sunday_Spin;
                refreshIndex = 1;
                break;
            case 7: // 가족의 날(family day)
                itemEarnedBy = AppEventManager.ItemEarnedBy.Family_Day_Spin;
                refreshIndex = 2;
                break;
            case 8: // 여름 milkyway summer festival
                itemEarnedBy = AppEventManager.ItemEarnedBy.Summer_Festival_Spin;
                refreshIndex = 3;
                break;
            case 9: //핼러윈 Halloween Fever
                itemEarnedBy = AppEventManager.ItemEarnedBy.Haloween_Spin;
                refreshIndex = 4;
                break;
        }
        Refresh(refreshIndex);
    }

    /// <summary>
    /// The price comes from data's tier row, where user_tier is 1-based, so tier 1 reads element 0.
    /// Whether to charge at all is decided by the current event's tutorial flag: "y" returns the
    /// coupon price, and anything else makes the spin free.
    /// </summary>
    public int GetSpinPrice(PacketDataEvent data)
    {
        PacketDataEvent currentSeasonalEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

        if (currentSeasonalEvent.event_info.seasonal_user_tutorial_yn == "y")
        {
            return data.event_info.spin_price[data.event_info.user_tier - 1].coupon_price;
        }
        else
        {
            return 0;
        }
    }

    public override void Start()
    {
        base.Start();

        PacketDataEvent currentSeasonalEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

        if (currentSeasonalEvent == null)
        {
            return;
        }

        // If Start returns before this line, endDateTime keeps its default value and Update never
        // shows a remaining time.
        endDateTime = Utils.UnixTimeStampToDateTime(currentSeasonalEvent.event_info.end_time);

        spinPrice = GetSpinPrice(currentSeasonalEvent);

        // A positive price shows the coupon button with its cost. Zero shows the free button, and
        // OnPressSpin then sends request type 1 instead of 2.
        if (spinPrice > 0)
        {
            freeSpinButton.SetActive(false);
            couponSpinButton.SetActive(true);

            TextSpinPrice.text = spinPrice.ToString();

            couponSpinIcon.sprite = MonoSingleton<UIManager>.Instance.GetCommonCouponHighPixelSpr();
        }
        else
        {
            freeSpinButton.SetActive(true);
            couponSpinButton.SetActive(false);
        }

        if (currentSeasonalEvent.event_info.spin_info == null)
        {
            return;
        }

        for (int i = 0; i < currentSeasonalEvent.event_info.spin_info.Length; i++)
        {
            PacketDataEventSpinInfo spinInfo = currentSeasonalEvent.event_info.spin_info[i];
            // spin_no is 1-based, so spin 1 fills rewardItems[0]; entries beyond the slot array
            // are skipped.
            if (spinInfo.spin_no - 1 < rewardItems.Length)
            {
                rewardItems[spinInfo.spin_no - 1].SetData(spinInfo);

                // Event types 5 to 9 select sprite sets 0 to 4, so each of the three piece-sprite
                // arrays needs at least five entries.
                if (currentSeasonalEvent.event_type >= 5 && currentSeasonalEvent.event_type <= 9)
                {
                    int spriteIndex = currentSeasonalEvent.event_type - 5;

                    rewardItems[spinInfo.spin_no - 1].RefreshSkin(spinPieceSprite1[spriteIndex], spinPieceSprite2[spriteIndex], spinPieceSprite3[spriteIndex]);
                }
            }
        }

        // Event type 6 gets the purple select bar; every other type uses the normal one.
        if(currentSeasonalEvent.event_type == 6)
        {
            selectBar.GetComponent<Image>().sprite = selectBarPurpleSprite;
        }
        else
        {
            selectBar.GetComponent<Image>().sprite = selectBarNormalSprite;
        }
    }

    public void OpenSeasonEventPack(int saleInfoType)
    {
        // Ignored during a spin; otherwise this popup closes before the pack popup opens with the
        // given sale type.
        if (!enableButton)
        {
            return;
        }
        OnEventClose();
        PopupCommonSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventPack) as PopupCommonSeasonEventPack;
        if (popup)
        {
            popup.SetData(saleInfoType);
        }
    }

    public void OnPressSpin()
    {
        if (!enableButton)
        {
            return;
        }
        if (isSpin)
        {
            return;
        }

        // 비용이 있지만 쿠폰이 없는 경우 - 상점 호출
        if (MonoSingleton<PlayerDataManager>.Instance.Coupon < spinPrice)
        {
            // For example, 3 coupons against a price of 5 opens the event pack shop with sale type
            // 1 instead of spinning.
            OpenSeasonEventPack(1);
            return;
        }

        MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();

        // Back-key closing is disabled and both guards are set before the wheel starts, so nothing
        // can close or re-spin the popup until SpinClose runs.
        MonoSingleton<PopupManager>.Instance.DisableBackCloseEvent();

        isSpin = true;
        enableButton = false;
        
        // The idle loop starts before the request goes out, so the wheel is already turning while
        // the client waits for the server.
        DoRotateBoardTween();

        onNetwork = true;

        PacketDataEvent currentSeasonalEvent = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

        // Without a running event the spin ends at once: the wheel stops and input is restored.
        if (currentSeasonalEvent == null)
        {
            onNetwork = false;
            SpinClose();
            return;
        }

        // Request type is 1 for a free spin and 2 for a paid one; the event type and the 1-based
        // user tier come from the current event.
        NetRequestCommonSeasonEventSpin.Request((spinPrice == 0) ? 1 : 2, currentSeasonalEvent.event_type, currentSeasonalEvent.event_info.user_tier, waitNetworkClaim);
    }

    void waitNetworkClaim(ResPacketCommonSeasonEventSpin res)
    {
        // Cleared first, so the idle loop's completion callback stops starting new loops.
        onNetwork = false;
        if (res == null || res.m_EVENT_SPIN == null || res.m_EVENT_SPIN.myinfo == null || res.IsError())
        {
            // On a missing field or an error, the spin state is reset and the popup closed before
            // the connection-lost popup opens; no reward is applied.
            SpinClose();
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
            return;
        }
        else
        {
            resultNetData = res;

            // Server slots are 1-based, while the wheel offset below counts from 0.
            int mResultIdx = res.m_EVENT_SPIN.spin_no - 1;

            StopRouletteTween();

            if (rouletteBody && selectBar)
            {
                // Both transforms are reset so the added rotations below start from a known angle.
                rouletteBody.transform.localRotation = Quaternion.identity;
                selectBar.transform.localRotation = Quaternion.identity;

                // Eight slots of 45 degrees each. For spin_no 3 with numOfRotation 10, the wheel
                // adds 360*10 + 2*45 = 3690 degrees plus up to ±17.5 degrees of jitter, which
                // stays inside the slot's 22.5-degree half width. The rotation runs over duration
                // seconds with a decelerating ease.
                rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, 360 * numOfRotation + mResultIdx * 45 + Random.Range(-17.5f, 17.5f)), duration, RotateMode.LocalAxisAdd).SetEase(Ease.OutCirc).OnComplete(doSpinResult);

                Sequence seq = DOTween.Sequence();
                // The select bar ticks -36 degrees every 0.0625 s, (numOfRotation * 8) + slot
                // index times, then makes one +36 step. For 10 turns and slot index 2 that is 82
                // ticks, or 5.125 s.
                seq.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36), 0.0625f, RotateMode.LocalAxisAdd).SetLoops((numOfRotation * 8) + mResultIdx));
                seq.SetEase(Ease.OutCirc);
                seq.Append(selectBar.transform.DOLocalRotate(new Vector3(0, 0, 36), 0.0625f, RotateMode.LocalAxisAdd));
                seq.Play();


                SoundSFX.Play("SR_Lobby_wheel_end");
            }
        }
    }

    private void doSpinResult()
    {
        StartCoroutine(waitSpinResult());
    }

    private IEnumerator waitSpinResult()
    {
        // After a half-second pause, SpinClose resets the guards and closes this popup before any
        // reward is applied.
        yield return new WaitForSeconds(0.5f);
        
        SpinClose();

        if (resultNetData == null)
        {
            yield break;
        }
        else
        {
            PacketDataEvent data = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();

            // The server's coin total replaces the local one, and the earned amount is the
            // difference. For example, 1000 before and 1500 from the server gives 500 and one
            // coin-earned event; a zero or negative difference sends none.
            int userCoinBefore = MonoSingleton<PlayerDataManager>.Instance.Coin;
            MonoSingleton<PlayerDataManager>.Instance.SetCoin(resultNetData.m_EVENT_SPIN.myinfo.coin);

            int getCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - userCoinBefore;
            // The level id is reported only in the game scene; elsewhere -1 is sent.
            int gid = MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game ? MapData.main.gid : -1;
            if (getCoin > 0)
            {
                MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(gid,
                                           userCoinBefore,
                                           getCoin,
                                           MonoSingleton<PlayerDataManager>.Instance.Coin, itemEarnedBy);
            }

            SendAppEventSpin();

            // Each reward line is converted and granted to the player at once, before the reward
            // popup opens.
            RewardItemData[] rewards = new RewardItemData[resultNetData.m_EVENT_SPIN.reward_list.Length];

            for (int i = 0; i < resultNetData.m_EVENT_SPIN.reward_list.Length; i++)
            {
                rewards[i] = new RewardItemData((ServerItemIndex)resultNetData.m_EVENT_SPIN.reward_list[i].reward_index, resultNetData.m_EVENT_SPIN.reward_list[i].reward_amount);

                // Player의 값 변경
                MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(rewards[i].item_index, rewards[i].value, itemEarnedBy);
            }

            // 보상창
            if (data.event_info.seasonal_user_tutorial_yn == "n")
            {
                // While the tutorial flag is "n", closing the reward popup opens the event
                // introduction; otherwise it reopens the spin popup.
                PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems, true, OpenSeasonalEventIntroduce) as PopupRewardItems;
                if (popup)
                {
                    popup.SetData(rewards);
                }
            }
            else
            {
                PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems, true, ReOpenSpin) as PopupRewardItems;
                if (popup)
                {
                    popup.SetData(rewards);
                }
            }
            // The tutorial flag and the coupon count are taken from the server only after the
            // reward popup is chosen, so that choice uses the flag from before this spin.
            data.event_info.seasonal_user_tutorial_yn = resultNetData.m_EVENT_SPIN.seasonal_user_tutorial_yn;
            MonoSingleton<PlayerDataManager>.Instance.Coupon = resultNetData.m_EVENT_SPIN.user_coupon;
        }
    }

    private void SpinClose()
    {
        // The only place that clears isSpin. enableButton must be true before OnEventClose, or the
        // override would refuse to close.
        isSpin = false;
        enableButton = true;
        MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();
        OnEventClose();
    }

    private void OpenSeasonalEventIntroduce()
    {
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventIntroduce);
    }

    private void ReOpenSpin()
    {
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventSpin);
    }

    private void TweenLoopRotateCallback()
    {
        // While the response is still pending, another one-second loop starts, so the wait can
        // last any number of loops.
        if (onNetwork)
        {
            DoRotateBoardTween();
        }
    }

    void StopRouletteTween()
    {
        // Only tweens that are still playing are killed; the idle loop sound is stopped as well.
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

    void DoRotateBoardTween()
    {
        StopRouletteTween();

        // Eight turns in 1 s with a linear ease. The select bar makes 8*8 = 64 yoyo swings of 1/64
        // s each, so both end together after the 0.01 s delay.
        int rotationCount = 8;

        rouletteBody.transform.localRotation = Quaternion.identity;
        tweenBody = rouletteBody.transform.DOLocalRotate(new Vector3(0, 0, 360 * rotationCount), 1.0f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(0.01f).OnComplete(TweenLoopRotateCallback);

        selectBar.transform.localRotation = Quaternion.identity;
        tweenSelectBar = selectBar.transform.DOLocalRotate(new Vector3(0, 0, -36), 1.0f / (rotationCount * 8), RotateMode.Fast).SetLoops(rotationCount * 8, LoopType.Yoyo).SetEase(Ease.Linear).SetDelay(0.01f);

        loopSound = SoundSFX.Play("SR_Lobby_wheel_loop");
    }

    public override void OnEventClose()
    {
        // Close requests are ignored while a spin is running.
        if (enableButton)
        {
            base.OnEventClose();
        }
    }

    public void SendAppEventSpin()
    {
        if (resultNetData == null)
        {
            return;
        }

        // One analytics event is sent per reward line, each carrying the spin price and the
        // 1-based slot number.
        int userSelectIndex = resultNetData.m_EVENT_SPIN.spin_no;
        PacketDataEventValentineSpinReward[] reward_list = resultNetData.m_EVENT_SPIN.reward_list;

        for (int i = 0; i < reward_list.Length; i++)
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventSeasonalSpinCollected(spinPrice, userSelectIndex, (ServerItemIndex)reward_list[i].reward_index, reward_list[i].reward_amount);
        }
    }

    void WaitNetworkValentineTutorialComplete(ResPackettValentineTutorialComplete res)
    {
    }

    void Update()
    {
        // Recomputed every frame against the current UTC time. Once the end time has passed, the
        // text is no longer updated and keeps its last value.
        System.TimeSpan totalTime = endDateTime - System.DateTime.UtcNow;
        if (totalTime.TotalSeconds > 0)
        {
            TextRemainTime.text = Utils.GetTimeFormat((int)totalTime.TotalSeconds);

        }
    }
}
