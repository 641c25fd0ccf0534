/*
 * Runs the lobby scene: on load it opens a forced update popup when the package name check is
 * enabled and fails, and on show it sets the frame rate, hides the currency bars, starts the lobby
 * music and slides two cloud panels off screen. It also settles flags left behind by an unfinished
 * game and may open the subscription popup. The remaining public methods are button handlers that
 * choose a popup from the current season event index and the network status. The lobby flow
 * depends on the order in OnSceneShow: cloud tweens and their timed cleanup first, then a one
 * frame wait, then the termination check and popups.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SceneLobby : SceneClass {
	public Camera LobbyCamera;
	public Camera LobbyMapCamera;
	public GameObject ObjLifeCurrentButton;
	public GameObject SceneOpenCloudLeft;
	public GameObject SceneOpenCloudRight;

	public Canvas SceneOpenCloudSet;
    public GameObject ObjSeasonEventLobbyIcon;
    

    public override void Awake()
    {
        base.Awake();

        // The check runs only when the server table enables it; a mismatch opens the update popup
        // with popupYesInvalidPackageName as its yes callback.
        if( ServerDataTable.Instance.CheckAndroidBundleName  && AndroidNativeUtils.GetPackageName() != "com.dorteria.sr" )
        {
            var popupCombination = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupUpdateForce, false, null, popupYesInvalidPackageName, null, true, false, false, false, true) as PopupCombination;
            popupCombination.strDesc = ServerDataTable.Instance.GetLangValue("ANDROID_INVALID_PACKAGE_NAME");
        }
    }

	public override void SetCoinCurrencyUI() {
        UIManager.Instance.SetCoinCurrencyMenuLayer(false);
	}

	public override void SetCouponCurrencyUI() {
        UIManager.Instance.HideCouponCurrentMenuLayer();
	}

	public override void SetCookieCurrencyUI() {
        UIManager.Instance.SetCookieCurrencyMenuLayer(false);
	}

	void OnEnable() {
        AdNetworkManager.Instance.HideBanner();
	}

	void Start() {
        AppEventManager.InitialLaunchFunnelParameter eventType = AppEventManager.InitialLaunchFunnelParameter.lobbyview;
		AppEventManager.Instance.SendAppEventInitialLaunchFunnel((int)eventType, AppEventManager.InitialLaunchFunnelParameter.Null, 0);

        // The cross promotion request is only sent when the server table enables it, passing the
        // store market.
        if (ServerDataTable.Instance.EnableDorteriaCrossPromotion)
        {
            CM_main.instance.callAppInfo("SR","all",NetCommonData.GetStoreMarket());    
        }
	}

    public override IEnumerator OnSceneShow()
    {
        Application.targetFrameRate = GlobalSetting.FPS;

        // These calls go through the scene control manager's current scene rather than this
        // instance directly.
        MonoSingleton<SceneControlManager>.Instance.CurrentScene.SetCoinCurrencyUI();
        MonoSingleton<SceneControlManager>.Instance.CurrentScene.SetCouponCurrencyUI();
        MonoSingleton<SceneControlManager>.Instance.CurrentScene.SetCookieCurrencyUI();

        // Season event index 2 selects the XMasLobby track; every other index, including none,
        // plays Lobby.
        if (ServerDataTable.Instance.GetCurrentSeaonEventDataIndex() == 2)
        {
            SoundManager.PlayConnection("XMasLobby", false);
        }
        else
        {
            SoundManager.PlayConnection("Lobby", false);
        }

        float tweenTime = 1f;

        if (SceneOpenCloudLeft)
        {
            // Screen.width / 2 is integer division, so at width 1080 the left cloud ends at -540 -
            // 245 = -785 and the right one at 785.
            SceneOpenCloudLeft.transform.DOLocalMoveX(-Screen.width / 2 - 245, tweenTime).SetEase(Ease.InCubic).SetDelay(0.1f);
        }

        if (SceneOpenCloudRight)
        {
            SceneOpenCloudRight.transform.DOLocalMoveX(Screen.width / 2 + 245, tweenTime).SetEase(Ease.InCubic).SetDelay(0.1f);
        }
        // Fires at 1.1 s, which is the 0.1 s tween delay plus the 1 s tween, so the cloud canvas
        // is destroyed only after both clouds have left the screen.
        Invoke("InvokedSceneOpenCloudTweenEnd", tweenTime + 0.1f);

        // Waiting one frame puts the promotion refresh, termination check and popups after the
        // scene's first frame.
        yield return null;

        MonoSingleton<LobbyManager>.Instance.RefreshCrossPromotionIcon();

        // 강제 종료 처리 
        ProcessAbnormalTermination();

        // 시즌이벤트 아이콘 숨김 프로토콜이 갱신되기 전 구조
        ObjSeasonEventLobbyIcon.SetActive(false);


        // The popup opens on its own only when all four hold: subscription is enabled, the network
        // is verified, the player has a subscription index above zero and today's rewarded count
        // is zero.
        if (UIManager.Instance.IsEnableSubscription()
            && IRVManager.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified
            && PlayerDataManager.Instance.SubscriptionIndex > 0
            && PlayerDataManager.Instance.IsTodayRewardedCount == 0)
        {
            var popupCombination = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSubscription, true, null, null, null, false, false, false, false, true) as PopupSubscription;
            popupCombination.SetPopup();
        }
    }

    void popupYesInvalidPackageName()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.sr");
    }

	/// <summary>
	/// Reads four saved values and, when the abnormal termination flag is 1, applies a life
	/// decrease and a one coin challenge failure for the saved gid, each only if its own flag is 1.
	/// </summary>
	public void ProcessAbnormalTermination()
	{
		bool isAbnormalTermination = PlayerPrefs.GetInt(LocalDataString.GetString(StringIndex.AbnormalTermination), 0) == 1 ? true : false;

        // A gid of -1 means no game was recorded; it is still passed on when a flag is set.
        int gid = PlayerPrefs.GetInt(LocalDataString.GetString(StringIndex.LastPlayedGid), -1);
		bool isDecreasingLife = PlayerPrefs.GetInt(LocalDataString.GetString(StringIndex.IsDecreasingLife), 0) == 1 ? true : false;
		bool isOneCoinChallenge = PlayerPrefs.GetInt(LocalDataString.GetString(StringIndex.IsResetOneCoinChallenge), 0) == 1 ? true : false;

        if (isAbnormalTermination)
        {
            if (isDecreasingLife)
            {
                PlayerDataManager.Instance.DecreaseLife(AppEventManager.PlayerAction.Terminated_Unfinished, gid);
            }

            if ( isOneCoinChallenge )
            {
               MonoSingleton<ContentsEventManager>.Instance.OCCFailProcess( gid, true );
            }
		}

        // 변수 초기화
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.AbnormalTermination), 1);
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.LastPlayedGid), -1);
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsDecreasingLife), 0);
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsResetOneCoinChallenge), 0);
	}

	void InvokedSceneOpenCloudTweenEnd()
	{
		// The canvas may already be gone or unassigned; the check keeps Destroy from being called
		// on a missing object.
		if (SceneOpenCloudSet)
		{
			Destroy(SceneOpenCloudSet.gameObject);
		}
	}

	public override void OnSceneHideStart()
	{
	
	}

	public override void OnSceneHideEnd()
	{
        UIManager.Instance.HideCoinCurrentMenuLayer();
        UIManager.Instance.HideCookieCurrentMenuLayer();
        UIManager.Instance.HideCouponCurrentMenuLayer();
	}

    // Season Event
    public void OnPressSeasonEventIcon()
    {
        var seasonEventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
        // Indices 5 to 9 open the common pack with SetData(2); any other index opens the season
        // pack popup instead.
        if (seasonEventIndex >= 5 && seasonEventIndex <= 9)
        {
            var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventPack) as PopupCommonSeasonEventPack;
            if (popup)
            {
                popup.SetData(2);
            }
        }
        else
        {
            var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
            if (popup)
            {
                // The index is read again here; 2 passes 2 to SetPopup and every other index
                // passes 1.
                if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 2)
                {
                    popup.SetPopup(2);
                }
                else
                {
                    popup.SetPopup(1);
                }
            }
        }
    }

    public void OnPressSubscription()
    {
        // Unlike the friend and spin handlers, this one requires a verified connection, so any
        // status other than NetVerified shows the connection lost popup.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            var popupCombination = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSubscription, true, null, null, null, false, false, false, false, true) as PopupSubscription;
            popupCombination.SetPopup();
        }
        else
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
        }
    }

    public void OnPressLovelyFriend()
    {
        // Only an Offline status is blocked here; other unverified statuses fall through to the
        // friend popups.
        if (IRVManager.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
            return;
        }

        // An is_agree_friend value of 0 shows the introduction popup; any other value goes
        // straight to the friend list popup.
        if (PlayerDataManager.Instance.userExtraInfo.is_agree_friend == 0)
        {
            var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriendIntroduce) as PopupLovelyFriendIntroduce;
            if (popup)
            {
                popup.Setdata(true);
            }
        }
        else
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriend);
        }
    }

    public void OnPressCommonSeasonEventSpin()
    {
        if (IRVManager.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
            return;
        }

        var seasonEventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();

        // Index 4 opens the Valentine spin; indices 5 to 9 open the common pack set to 1 and then
        // the common spin popup; other indices do nothing.
        if (seasonEventIndex == 4)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupValentineEventSpin);
        }
        else if (seasonEventIndex >= 5 && seasonEventIndex <= 9)
        {
            var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventPack) as PopupCommonSeasonEventPack;

            if (popup)
            {
                popup.SetData(1);
            }

            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventSpin);
        }
    }
}
