/*
 * Popup for the help video ad that reports the player's progress through the ad-watching funnel.
 * Start records that the popup opened, and each reported step is remembered. On close, a last step
 * other than None or Completed is sent again with the current life count, so an unfinished view is
 * still recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupVideoHelp : Popup, IAppEventAdWatchingFunnel
{
    public enum VideoHelpType {
        Begging,
        Threatening,
        PartTimeJob
        
    }
    AppEventManager.AdCompletedStepReached adCompletedStepReached;

    [Header ( "Ad" ) ]
    public AdRewardButton adRewardButton;

    public void SetType ( VideoHelpType type ) {
        switch ( type ) {
            case VideoHelpType.Begging:
                break;
            case VideoHelpType.Threatening:
                break;
            case VideoHelpType.PartTimeJob:
                break;
        }
    }
    public override void Start () {
        base.Start ();
        SetAdCompletedStepReached(AppEventManager.AdCompletedStepReached.Popup_Opened);
    }
    public void SendAppEventAdWatchingFunnel ( int beforeLife, AppEventManager.AdCompletedStepReached step ) {
        adCompletedStepReached = step;
        // Elapsed time is counted in whole seconds from the timestamp in AppEventManager's shared
        // temp box, and the help reward is tagged as accessed from this popup.
        MonoSingleton<AppEventManager>.Instance.SendAppEventAdWatchingFunnel( step, ( int ) ( DateTime.Now - AppEventManager.m_TempBox.PurchaseFunnelStepElapsedTime ).TotalSeconds, beforeLife, MonoSingleton<PlayerDataManager>.Instance.Coin, AdRewardType.Help, 0, AppEventManager.AdAccessedBy.AD_Help_Popup );
    }
    public void SetAdCompletedStepReached( AppEventManager.AdCompletedStepReached step){
        adCompletedStepReached = step;
    }
    public override void OnEventClose () {
        base.OnEventClose();

        if(adCompletedStepReached != AppEventManager.AdCompletedStepReached.None && adCompletedStepReached != AppEventManager.AdCompletedStepReached.Completed){
            SendAppEventAdWatchingFunnel( MonoSingleton<PlayerDataManager>.Instance.LifeCount, adCompletedStepReached );
        }
    }
}
