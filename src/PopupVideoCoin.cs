/*
 * A coin-for-video popup that tracks how far the player got in the ad flow and reports that funnel
 * step if the popup closes partway. Start records Popup_Opened. SendAppEventAdWatchingFunnel,
 * required by IAppEventAdWatchingFunnel, stores a step and sends it with the elapsed time, life
 * count and coin count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupVideoCoin : Popup, IAppEventAdWatchingFunnel
{
	private AppEventManager.AdCompletedStepReached  adCompletedStepReached;
	[Header( "Ad")]
	public AdRewardButton	adRewardButton;

	public override void Start()
	{
		base.Start();
		SetAdCompletedStepReached( AppEventManager.AdCompletedStepReached.Popup_Opened );
	}

	public void SendAppEventAdWatchingFunnel( int beforeLife, AppEventManager.AdCompletedStepReached step )
	{
		adCompletedStepReached = step;

		// Elapsed time is measured in whole seconds from the funnel start time held in m_TempBox.
		MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel(
			step,
			( int )( System.DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime ).TotalSeconds,
			beforeLife,
			MonoSingleton<PlayerDataManager>.Instance.Coin,
			AdRewardType.Coin, 1, AppEventManager.AdAccessedBy.Coin_ADReward_Popup );
	}

	public void SetAdCompletedStepReached( AppEventManager.AdCompletedStepReached step )
	{
		adCompletedStepReached = step;
	}

	public void OnPressClose()
	{
		// Records that the player declined the coin video before the popup closes.
		PlayerDataManager.isRejectCoinVideoPopup = true;
		OnEventClose();
	}

	public override void OnEventClose()
	{
		base.OnEventClose();

		// Closing always resets the win-streak counter.
		PlayerDataManager.sequenceWinCount	= 0;

		// Reports only an intermediate step: nothing is sent if the ad flow never went past
		// opening or had already completed.
		if( !( adCompletedStepReached == AppEventManager.AdCompletedStepReached.Popup_Opened
			|| adCompletedStepReached == AppEventManager.AdCompletedStepReached.Completed) )
		{
			SendAppEventAdWatchingFunnel( MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached );
		}
	}
}
