/*
 * Popup that asks the player to allow lovely-friend matching and, once they have agreed, shows an
 * introduction screen. Start picks the permission panel or the introduction panel from
 * is_agree_friend and the current season event index. Accepting sends a permission request. Its
 * reply stores the new flag, closes this popup and opens either a fresh introduction popup (season
 * index 4) or the lovely-friend popup. isButtonOpen, set through Setdata, is passed to that fresh
 * instance and to the accept-count app event.
 */
using UnityEngine;

public class PopupLovelyFriendIntroduce : Popup
{
    public GameObject UIPermission;
    public GameObject UIIntoduce;
    public GameObject valentineDeco;
    /// <summary>
    /// Set only through Setdata and forwarded to the reopened popup and the valentine accept event.
    /// </summary>
    private bool isButtonOpen = false;

    public override void Start()
    {
        base.Start();

        if (MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend > 0)
        {
            // Already agreed: the introduction panel is shown only for season event index 4;
            // otherwise the popup closes at once.
            if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 4)
            {
                UIPermission.SetActive(false);
                UIIntoduce.SetActive(true);
            }
            else
            {
                OnEventClose();
            }
        }
        else
        {
            // Not yet agreed: record the popup opening as an app event and show the permission
            // panel.
            NetRequestAppEventManager.SendAppEventSet(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open);

            UIPermission.SetActive(true);
            UIIntoduce.SetActive(false);
        }

        // The decoration follows the season index regardless of which panel branch ran above.
        if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 4)
            valentineDeco.SetActive(true);
        else
            valentineDeco.SetActive(false);
    }

    public void Setdata(bool buttonOpen)
    {
        isButtonOpen = buttonOpen;
    }

    public void OnPressAccept()
    {
        // Already agreed means no request is needed, so go straight to the lovely-friend popup.
        if (MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend > 0)
        {
            OnEventClose();
            
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriend);
        }
        else
        {
            // The loading indicator stays up until waitNetworkAccept hides it.
            NetRequestLovelyFriendPermission.Request(1, waitNetworkAccept);
            MonoSingleton<UIManager>.Instance.ShowLoading();
        }
    }

    private void waitNetworkAccept(ResPacketLovelyFriendPermission res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        // A missing reply, missing user data or a server error is shown as a lost connection, and
        // this popup stays open.
        if (res == null || res.m_SET_USER_EXTRA_INFO == null || res.IsError())
        {
            MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
            return;
        }
        OnEventClose();
        SendAppEventAccept();

        // The server's value replaces the local flag; if it is positive, the popup opened below
        // takes the introduction branch in Start.
        MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend = res.m_SET_USER_EXTRA_INFO.user_extra.is_agree_friend;
        if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == 4)
        {
            PopupLovelyFriendIntroduce _ui = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriendIntroduce) as PopupLovelyFriendIntroduce;
            if (_ui)
            {
                _ui.Setdata(isButtonOpen);
            }
        }
        else
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriend);
        }
    }

    private void WaitNetworkAppEventGet(ResPacketAppEvent res)
    {
        if (res == null || res.m_APP_EVENT == null || res.m_APP_EVENT.app_event == null)
            return;
        MonoSingleton<AppEventManager>.Instance.SendAppEventValentineAcceptUsers(isButtonOpen, res.m_APP_EVENT.app_event.count);
    }

    private void SendAppEventAccept()
    {
        // Queries the count for the same app event type; the reply goes to WaitNetworkAppEventGet,
        // which ignores incomplete responses.
        NetRequestAppEvent.Request(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open, "get", WaitNetworkAppEventGet);
    }

    public override void OnEventClose()
    {
        // Cleared on every close path before the base close runs.
        MonoSingleton<PlayerDataManager>.Instance.SkippedLobbyPopup = false;

        base.OnEventClose();
    }
} // PopupLovelyFriendIntroduce
