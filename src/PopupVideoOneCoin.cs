/*
 * Popup offering a video ad that unlocks a retry of the one-coin challenge. Start resets the
 * shared completion flag, marks the funnel step as opened and shows the challenge level for the
 * current map. Watching to the end sets the flag, reports a used retry and loads the challenge
 * scene. Closing after an unfinished step reports both that funnel step and a declined retry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupVideoOneCoin : Popup, IAppEventAdWatchingFunnel
{
    /// <summary>
    /// Static, so it is shared across instances; Start clears it and CompleteToWatchAd sets it.
    /// </summary>
    public static bool isAdCompleted = false;

    AppEventManager.AdCompletedStepReached adCompletedStepReached;

    [Header("Ad")]
    public AdRewardButton adRewardButton;
    public Text TextWatchVideo;

    public override void Start()
    {
        base.Start();
        isAdCompleted = false;
        SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.Popup_Opened);
        // The description takes the one-coin challenge level for the current map's gid as its
        // parameter.
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextWatchVideo, "Popup_VideoOneCoin_Description_1", MonoSingleton<ContentsEventManager>.Instance.GetOCCLevel(MapData.main.gid));
    }


    public void SendAppEventAdWatchingFunnel(int beforeLife, AppEventManager.AdCompletedStepReached step)
    {
        adCompletedStepReached = step;
        MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel(step, (int)(DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime).TotalSeconds, beforeLife, MonoSingleton<PlayerDataManager>.Instance.Coin, AdRewardType.OneCoin, 1, AppEventManager.AdAccessedBy.OneCoin_RewardAD_Retry_popup);
    }

    public void SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached step)
    {
        adCompletedStepReached = step;
    }

    public override void OnEventClose()
    {
        base.OnEventClose();

        if (adCompletedStepReached != AppEventManager.AdCompletedStepReached.None && adCompletedStepReached != AppEventManager.AdCompletedStepReached.Completed)
        {
            SendAppEventAdWatchingFunnel(MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached);
            // The retry event is sent with false only on this unfinished-close path;
            // CompleteToWatchAd sends true.
            MonoSingleton<AppEventManager>.Instance.SendAppEventOneCoinAdsRetry(MonoSingleton<ContentsEventManager>.Instance.GetOCCLevel(MapData.main.gid), false);
        }
    }

    /// <summary>
    /// Sets the completion flag and retry markers before loading the one-coin challenge scene.
    /// </summary>
    public void CompleteToWatchAd()
    {
        isAdCompleted = true;
        // for BI Event
        AppEventManager.m_TempBox.IsUsedRetryChance = true;
        MonoSingleton<AppEventManager>.Instance.SendAppEventOneCoinAdsRetry(MonoSingleton<ContentsEventManager>.Instance.GetOCCLevel(MapData.main.gid), true);

        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.OneCoinChallenge, SceneChangeEffect.LoadingTip, default(Color));
    }
}
