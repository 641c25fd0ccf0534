/*
 * Records the player's answer to the prompt: Yes stores coppa_status 2 and No stores 1. Either
 * answer is sent to the server with no callback, after which the ad network is force-started and
 * the popup closes.
 */
using UnityEngine;

public class PopupCoppa : Popup
{
    public override void Start ()
    {
        base.Start ();
    }

    public void OnClickYes()
    {
        MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.coppa_status = 2;
        NetRequestSetUserExtraInfo.Request("coppa_status", MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.coppa_status, null);
        MonoSingleton<AdNetworkManager>.Instance.ForceStart();
        OnEventClose();
    }

    public void OnClickNo()
    {
        MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.coppa_status = 1;
        NetRequestSetUserExtraInfo.Request("coppa_status", MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.coppa_status, null);
        MonoSingleton<AdNetworkManager>.Instance.ForceStart();
        OnEventClose();
    }
}
