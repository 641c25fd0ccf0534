/*
 * Popup for the package video ad that reports ad-watching funnel steps. Start marks it opened.
 * Each close resets the win streak, counts one package ad view in the ad network's server options,
 * and resends any step that is neither None nor Completed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupVideoPackage : Popup, IAppEventAdWatchingFunnel
{
    AppEventManager.AdCompletedStepReached adCompletedStepReached;

    [Header("Ad")]
    public AdRewardButton adRewardButton;

    public override void Start()
    {
        base.Start();
        SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.Popup_Opened);
    }


    public void SendAppEventAdWatchingFunnel(int beforeLife, AppEventManager.AdCompletedStepReached step)
    {
        adCompletedStepReached = step;
        MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel(step, (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds, beforeLife, MonoSingleton<PlayerDataManager>.Instance.Coin, AdRewardType.Package, 1, AppEventManager.AdAccessedBy.AD_Package_Popup);
    }

    public void SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached step)
    {
        adCompletedStepReached = step;
    }
    public override void OnEventClose()
    {
        base.OnEventClose();
        // These two updates run on every close, whether or not the ad was watched.
        PlayerDataManager.sequenceWinCount = 0;
        // Assumes the server option table already holds an entry for the package reward type.
        MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[ AdRewardType.Package].ViewD1Count++;

        if (adCompletedStepReached != AppEventManager.AdCompletedStepReached.None && adCompletedStepReached != AppEventManager.AdCompletedStepReached.Completed)
        {
            SendAppEventAdWatchingFunnel(MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached);
        }
    }
}
