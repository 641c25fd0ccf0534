/*
 * Popup for the life video ad opened from the lobby life icon, reporting ad-watching funnel steps.
 * Start marks it opened and each sent step is stored. Closing after a step that is neither None
 * nor Completed sends that step once more with the current life count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupVideoLife : Popup, IAppEventAdWatchingFunnel
{
    AppEventManager.AdCompletedStepReached adCompletedStepReached;

    [Header("Ad")]
    public AdRewardButton adRewardButton;

    public override void Start()
    {
        base.Start();
        SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.Popup_Opened);
    }

    public void SendAppEventAdWatchingFunnel(int beforeLife, AppEventManager.AdCompletedStepReached step) {
        adCompletedStepReached = step;
        // Reports the life reward type with its access point, the lobby life icon.
        MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel(step, (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds, beforeLife, MonoSingleton<PlayerDataManager>.Instance.Coin, AdRewardType.Life, 1, AppEventManager.AdAccessedBy.Life_Icon_from_Lobby);
    }

    public void SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached step) {
        adCompletedStepReached = step;
    }

    public override void OnEventClose() {
        base.OnEventClose();

        if (adCompletedStepReached != AppEventManager.AdCompletedStepReached.None && adCompletedStepReached != AppEventManager.AdCompletedStepReached.Completed) {
            SendAppEventAdWatchingFunnel(MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached);
        }
    }

}
