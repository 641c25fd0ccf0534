/*
 * Asks every friend for lives or sends them lives: SetPopup picks the mode, an optional level id
 * and the title, then OnPressSend joins all friend uids into one gift request and closes when the
 * answer comes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Asks the player's friends for lives, or sends them lives (NetRequestGiftSend).</summary>
public class PopupRequest : Popup
{
    public enum RequestType
    {
        RequestLife,
        SendLife,
    }

    public Text TextTitle;

    RequestType requestType;
    /// <summary>
    /// Stays -1 when no level is given; it is only passed on to the life-sent app event.
    /// </summary>
    int gid = -1;

    public void SetPopup(RequestType type, int gid = -1)
    {
        requestType = type;
        this.gid = gid;
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "Popup_Request_" + type);
    }

    /// <summary>Sends the request, or the lives, to every friend.</summary>
    public void OnPressSend()
    {
        List<string> friends = new List<string>(MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.Keys);
        // Keys of both friend dictionaries are merged without removing duplicates, so a uid in
        // both is sent and counted twice; three friends plus one lovely friend give "a,b,c,d" and
        // a count of 4.
        friends.AddRange(MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.Keys);
        // With nobody to send to, the popup closes without any request.
        if (friends.Count == 0)
        {
            OnEventClose();
            return;
        }
        string actionType = requestType == RequestType.RequestLife ? "req" : "send";
        NetRequestGiftSend.Request(string.Join(",", friends), actionType, "life", res =>
        {
            // The event fires only for a successful send-life answer, reporting the uids tried
            // against those the server confirmed; the popup closes either way.
            if (res != null && !res.IsError() && requestType == RequestType.SendLife)
            {
                MonoSingleton<AppEventManager>.Instance.SendAppEventLifeSendSent(friends.Count, res.m_GIFT_SEND.s_uid.Count, gid);
            }
            OnEventClose();
        });
    }
}
