/*
 * Asks the player to rate the app and records how they answered. OK and Negative both request the
 * rating reward from the server, and their callbacks update coins, save the answer time and open
 * the store or the support page; Close only counts a retry and closes. The static flags isRewardOn
 * and needPopupRatingCLose are reset when the text is set and raised in the callbacks, and the
 * static type picks which text keys are used. isPressed lets only the first button press of each
 * showing through.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupRating : PopupCombination
{
	/// <summary>
	/// True only when the server reports "success" for the rating reward; reset to false in
	/// SetPopupText.
	/// </summary>
	public static bool isRewardOn = false;
	public static bool needPopupRatingCLose = false;

	public bool isPressed = false;

	// 앱 업데이트 팝업 텍스트
	public string keyTextDesc2;
	public string keyTextTitle2;

    public static RatingType type = RatingType.UPDATE_POPUP;

	public override void OnEnable()
	{
		base.OnEnable();
		// Cleared on every enable so a reused popup accepts a press again.
		isPressed = false;
	}

	public override void Start()
	{
		base.Start ();
		SetPopupText ();
	}

	public void SetPopupText()
	{
		int appevent_step = (int)AppEventManager.InitialLaunchFunneSteplType.RateUs_Pop;
		MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel (appevent_step);

        isRewardOn = false;
		needPopupRatingCLose = false;

		string title = string.Empty;
		string desc = string.Empty;

		if (type == RatingType.NEW_POPUP) 
		{
			title = keyTextTitle;
			desc = keyTextDesc;
		}
		else if (type == RatingType.UPDATE_POPUP) 
		{
			title = keyTextTitle2;
			desc = keyTextDesc2;
		}
			
		// 타이틀정상처리했는데 실패하면 그냥 스트링에 썼던텍스트 찍어주기
		Text textTitle = GetComponentInChildren<Text> ();
		if (textTitle) {
			if (!string.IsNullOrEmpty (title)) {        // 서버에서 설정할 시
				MonoSingleton<ServerDataTable>.Instance.SetLangValue (textTitle, title);
			} else if (!string.IsNullOrEmpty (strTitle)) {  // 안하면 시스템에 있는걸로
				textTitle.text = strTitle;
			}
		}

		// 텍스트도 같은방식으로
		if (TextDesc) {
			if (!string.IsNullOrEmpty (desc)) {						// 서버에서 설정할 시
				MonoSingleton<ServerDataTable>.Instance.SetLangValue (TextDesc, desc);
			} else if (!string.IsNullOrEmpty (strDesc)) {      		// 없으면 시스템에 있는걸로
				TextDesc.text = strDesc;
			}
		}
	}

    /// <summary>
    /// Server reply for the OK button. Coins come from the server's myinfo and the event logs the
    /// gain; for example 100 before and 150 from the server gives a difference of 50. The popup is
    /// not closed here; needPopupRatingCLose is raised instead.
    /// </summary>
    void WaitNetworkRatingReward_OnEventOK(ResPacketRatingReward res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		
		needPopupRatingCLose = true;

		if(res != null)
		{
			if(res.m_RATE_REWARD_FREE_COIN != null && res.m_RATE_REWARD_FREE_COIN.result == "success")
			{
				isRewardOn = true;

				if(res.m_RATE_REWARD_FREE_COIN != null 
                    && res.m_RATE_REWARD_FREE_COIN.myinfo != null)
				{
                    int currentCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;

                    int newCoin = res.m_RATE_REWARD_FREE_COIN.myinfo.coin;
                    MonoSingleton<PlayerDataManager>.Instance.SetCoin(newCoin); // 서버데이터

                    int difference = newCoin - currentCoin;

                    MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(
                        MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo, currentCoin, difference, newCoin,
                        AppEventManager.ItemEarnedBy.Rating_Reward);
                }
			}
			else
			{
				isRewardOn = false;
			}
		}
		else
		{
			isRewardOn = false;
		}

		// Stores the answer time under LAST_RATING_TICK and a flag, keyed by app version, marking
		// that the player rated.
		PlayerPrefs.SetInt(LobbyManager.LAST_RATING_TICK, Utils.ConvertToTimestamp(DateTime.UtcNow));
		PlayerPrefs.SetInt("IS_RATING_OK" + GlobalSetting.ConfigData.AppVersion, 1);	// 버전 달라지면 (앱업데이트) 다시 되는지
        
        MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEvent ("fb_mobile_rate");
		Application.OpenURL(MonoSingleton<ServerDataTable>.Instance.rateStoreUrl);
	}

	public override void OnEventOK()
	{
		if (isPressed)
			return;

		isPressed = true;

		int appevent_step = (int)AppEventManager.InitialLaunchFunneSteplType.RateUs_Click_Response_Good;
		MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel (appevent_step);

		MonoSingleton<UIManager>.Instance.ShowLoading();

		AddResponseTime ();

        MonoSingleton<AppEventManager>.Instance.SendAppEventRatingResponds("GOOD", type);    
        NetRequestControl.RequestRatingReward(new WebCommand<ResPacketRatingReward>.NetReqCompleteHandler(WaitNetworkRatingReward_OnEventOK));
	}

    /// <summary>
    /// Server reply for the negative button; same reward handling as the OK reply but with no coin
    /// event and no version flag, and it opens the support page instead of the store.
    /// </summary>
    void WaitNetworkRatingReward_OnEventNegative(ResPacketRatingReward res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		
		needPopupRatingCLose = true;
		
		if(res != null)
		{
			if(res.m_RATE_REWARD_FREE_COIN != null && res.m_RATE_REWARD_FREE_COIN.result == "success")
			{
				isRewardOn = true;
				
				if(res.m_RATE_REWARD_FREE_COIN != null && res.m_RATE_REWARD_FREE_COIN.myinfo != null)
				{
                    int currentCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
					MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_RATE_REWARD_FREE_COIN.myinfo.coin);
				}
			}
			else
			{
				isRewardOn = false;
			}
		}
		else
		{
			isRewardOn = false;
		}

		PlayerPrefs.SetInt(LobbyManager.LAST_RATING_TICK, Utils.ConvertToTimestamp(DateTime.UtcNow));

		Application.OpenURL(MonoSingleton<ServerDataTable>.Instance.rateCsUrl);
	}

    /// <summary>
    /// Counts every answer to the popup, whichever button, in PlayerPrefs under "RespondsTime".
    /// </summary>
    void AddResponseTime()
    {
        int respondsTime = PlayerPrefs.GetInt("RespondsTime", 0);
        ++respondsTime;
        PlayerPrefs.SetInt("RespondsTime", respondsTime);
    }

	public override void OnEventNegative()
	{
		if (isPressed)
			return;

		isPressed = true;

		MonoSingleton<UIManager>.Instance.ShowLoading();

		int appevent_step = (int)AppEventManager.InitialLaunchFunneSteplType.RateUs_Click_Response_Good;
		MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel (appevent_step);

        AddResponseTime();

        MonoSingleton<AppEventManager>.Instance.SendAppEventRatingResponds("BAD", type);        
        NetRequestControl.RequestRatingReward(new WebCommand<ResPacketRatingReward>.NetReqCompleteHandler(WaitNetworkRatingReward_OnEventNegative));
    }

	public override void OnEventClose()
	{
		if (isPressed)
			return;

		isPressed = true;

		MonoSingleton<UIManager>.Instance.HideLoading();

		int appevent_step = (int)AppEventManager.InitialLaunchFunneSteplType.RateUs_Click_Response_Good;
		MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel (appevent_step);

		// Close counts as a retry in RATING_RETRY_COUNT and still stores the answer time; unlike
		// the other buttons it sends no server request and closes the popup itself.
		int retryCount = PlayerPrefs.GetInt(LobbyManager.RATING_RETRY_COUNT, 0);
		++retryCount;
		PlayerPrefs.SetInt(LobbyManager.RATING_RETRY_COUNT, retryCount);

        AddResponseTime();

        MonoSingleton<AppEventManager>.Instance.SendAppEventRatingResponds("CLOSE", type);

        PlayerPrefs.SetInt(LobbyManager.LAST_RATING_TICK, Utils.ConvertToTimestamp(DateTime.UtcNow));
		base.OnEventClose();
	}
}
