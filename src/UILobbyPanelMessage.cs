/*
 * Builds the lobby message list from a message-center response and shows it as rows under content.
 * InitWhenLogin resets the panel, shows a loading spinner and, when online, requests the message
 * center. OnNetworkCompleteLoadMessage then rebuilds listItem in a fixed order: reward entries,
 * lucky letter, viral, grouped friend messages, level help, then invite and life-request entries.
 * MakeListItem turns that list into rows, and GetReplaceObject binds any entry to an existing row
 * with the same default values. The permission and login buttons send their own requests, and
 * OnDisable destroys every child of content.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Dorteria.UnityEngine.UI.Ext;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILobbyPanelMessage : MonoSingleton<UILobbyPanelMessage>, IEventDynamicScrollRect
{
    /// <summary>
    /// Static switches that are read while the list is built; each one adds or suppresses one kind
    /// of generated entry. With showMessageViral false no new viral run is started, but a viral
    /// entry still appears if PlayerDataManager already reports it on.
    /// </summary>
    public static bool showMessageInviteFriends = true;
    public static bool showMessageRequestLifeFriends = true;
    public static bool showMessageLuckyLetter = true;
    public static bool showMessageViral = false;
    public GameObject content;
    public DynamicScrollRect dynamicScrollRect;
    public GameObject guestLoginUI;
    public GameObject permissionAgreeUI;
    public float ItemSize;
    public float ItemSpacing;
    /// <summary>
    /// Spinner instance, created once on the first InitWhenLogin and then only reactivated or
    /// hidden.
    /// </summary>
    private GameObject objLoading;
    public GameObject PrefabItemsFriendRanking;
    public GameObject PrefabItemsLovelyFriend;
    /// <summary>
    /// Row data rebuilt on each successful response; its index is the index passed to
    /// GetReplaceObject.
    /// </summary>
    private readonly List<PacketDataMessage> listItem = new List<PacketDataMessage>();
    /// <summary>
    /// Row objects created by this panel. RemoveAllItem clears this list, and destruction goes
    /// through content's children instead.
    /// </summary>
    private readonly List<GameObject> listObj = new List<GameObject>();

    /// <summary>
    /// Returns null while listItem is empty; otherwise index must be a valid listItem index. A null
    /// help gives gid and expire 0, a null cs gives idx -1, value 0 and mid -1, and an empty sender
    /// list gives an empty first sender.
    /// </summary>
    public GameObject GetReplaceObject(GameObject replaceObj, int index)
    {
        if (listItem.Count != 0)
        {
            replaceObj.GetComponent<ItemsLobbyMessage>().SetItem(listItem[index].send_uid, listItem[index].action, listItem[index].type, (listItem[index].send_uid.Count <= 0) ? string.Empty : listItem[index].send_uid[0], (listItem[index].help != null) ? listItem[index].help.gid : 0, (listItem[index].help != null) ? listItem[index].help.expire : 0, (listItem[index].cs != null) ? listItem[index].cs.idx : -1, (listItem[index].cs != null) ? listItem[index].cs.value : 0, (listItem[index].cs != null) ? listItem[index].cs.mid : -1);
            return replaceObj;
        }
        return null;
    }

    public void InitWhenLogin()
    {
        this.guestLoginUI.SetActive(false);
        this.permissionAgreeUI.SetActive(false);
        // Content stays hidden until MakeListItem reactivates it, so an offline or failed load
        // leaves the panel empty.
        this.content.gameObject.SetActive(false);
        this.RemoveAllItem();
        // The spinner is scaled to 0.8 and placed at a fixed local offset under this panel.
        if (this.objLoading == null)
        {
            this.objLoading = (GameObject) UnityEngine.Object.Instantiate(MonoSingleton<UIManager>.Instance.PrefabLoadingAnimation);
            this.objLoading.transform.SetParent(base.transform, false);
            this.objLoading.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            this.objLoading.transform.localPosition = new Vector3(12f, -7f, 0f);
        }
        else
        {
            this.objLoading.SetActive(true);
        }
        // When offline, the spinner is hidden and no request is made, so no rows are built.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
        {
            if (this.objLoading)
            {
                this.objLoading.SetActive(false);
            }
        }
        else
        {
            NetRequestMessageCenter.Request(new WebCommand<ResPacketMessageCenter>.NetReqCompleteHandler(this.OnNetworkCompleteLoadMessage));
        }
    }

    /// <summary>
    /// Adds two extra rows, with enum values 0 and 1, only when is_agree_friend &gt; 0. They are
    /// not added to listItem, so they do not count toward MessageCount.
    /// </summary>
    private void MakeItem_LovelyFriend()
    {
        if (MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend > 0)
        {
            for (var i = 0; i <= 1; i++)
            {
                var obj = UnityEngine.Object.Instantiate(PrefabItemsLovelyFriend);
                obj.transform.SetParent(this.content.transform, false);
                obj.GetComponent<ItemsLobbyMessage_LovelyFriend>().SetItem((ItemsMessageType_LovelyFriend) i);
                this.listObj.Add(obj);
            }
        }
    }

    /// <summary>
    /// Records the app event and shows the permission prompt; existing rows are left in place.
    /// </summary>
    public void InitWhenLogout()
    {
        NetRequestAppEventManager.SendAppEventSet(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open);
        this.permissionAgreeUI.SetActive(true);
    }

    /// <summary>
    /// Adds a single permission row to content. It does not activate content, so that row shows
    /// only if content is already active.
    /// </summary>
    public void InitWithoutPermission()
    {
        this.guestLoginUI.SetActive(false);
        this.permissionAgreeUI.SetActive(false);
        var item = UnityEngine.Object.Instantiate(PrefabItemsFriendRanking);
        item.transform.SetParent(this.content.transform, false);
        item.GetComponent<ItemsLobbyMessage>().SetItemFriendPermission();
        this.listObj.Add(item);
    }

    private void OnDisable()
    {
        this.RemoveAllItem();
    }

    private void RemoveAllItem()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indexes stay
        // stable while the loop runs.
        this.listObj.Clear();
        for (int count = this.content.transform.childCount, i = 0; i < count; i++)
        {
            UnityEngine.Object.Destroy(this.content.transform.GetChild(i).gameObject);
        }
    }

    private void OnNetworkCompleteLoadMessage(ResPacketMessageCenter res)
    {
        // A missing response, center or msg list only hides the spinner; listItem keeps its
        // previous contents and no rows are built.
        if ((res == null) || (res.m_MESSAGE_CENTER == null) || (res.m_MESSAGE_CENTER.msg == null))
        {
            if (this.objLoading)
            {
                this.objLoading.SetActive(false);
            }
        }
        else
        {
            PlayerDataManager.existRecievingHeart = false;
            if (this.listItem.Count > 0)
            {
                this.listItem.Clear();
            }
            PacketDataMessage item;
            PacketDataMessage message;
            var list = new List<PacketDataMessage>();
            // Reward entries come first. Each has one sender, an empty help and a cs copied from
            // the reward; entries with a null reward are skipped.
            if ((res.m_MESSAGE_CENTER.cs != null) && (res.m_MESSAGE_CENTER.cs.rwd != null) && (res.m_MESSAGE_CENTER.cs.rwd.Count > 0))
            {
                for (var i = 0; i < res.m_MESSAGE_CENTER.cs.rwd.Count; i++)
                {
                    if (res.m_MESSAGE_CENTER.cs.rwd[i].reward != null)
                    {
                        message = new PacketDataMessage
                        {
                            send_uid = new List<string>()
                        };
                        message.send_uid.Add(res.m_MESSAGE_CENTER.cs.rwd[i].send_uid);
                        message.action = res.m_MESSAGE_CENTER.cs.rwd[i].action;
                        message.type = res.m_MESSAGE_CENTER.cs.rwd[i].type;
                        message.help = new PacketDataHelpMessage();
                        message.cs = new PacketDataMessageCenterCSReward
                        {
                            idx = res.m_MESSAGE_CENTER.cs.rwd[i].reward.idx,
                            value = res.m_MESSAGE_CENTER.cs.rwd[i].reward.value,
                            mid = res.m_MESSAGE_CENTER.cs.rwd[i].reward.mid
                        };
                        this.listItem.Add(message);
                    }
                }
            }
            // Lucky letter starts only when the switch is on, it is not already running, and the
            // stored "LuckyLetterEnd" flag is false (false when absent).
            if (showMessageLuckyLetter && (!MonoSingleton<PlayerDataManager>.Instance.isLuckyLetterMessageOn && !ObscuredPrefs.GetBool("LuckyLetterEnd", false)))
            {
                MonoSingleton<PlayerDataManager>.Instance.StartLuckyLetter();
            }
            // State is checked again after the possible start, so a run started just above also
            // gets its entry.
            if (MonoSingleton<PlayerDataManager>.Instance.isLuckyLetterMessageOn)
            {
                message = new PacketDataMessage
                {
                    send_uid = new List<string>()
                };
                // Generated entries carry one empty sender so send_uid[0] exists when binding;
                // type selects the row kind.
                message.send_uid.Add(string.Empty);
                message.help = new PacketDataHelpMessage();
                message.cs = new PacketDataMessageCenterCSReward();
                message.type = "luckyLetter";
                this.listItem.Add(message);
            }
            if (showMessageViral && !MonoSingleton<PlayerDataManager>.Instance.isViralMessageOn)
            {
                MonoSingleton<PlayerDataManager>.Instance.StartNewViralRemain();
            }
            if (MonoSingleton<PlayerDataManager>.Instance.isViralMessageOn)
            {
                message = new PacketDataMessage
                {
                    send_uid = new List<string>()
                };
                message.send_uid.Add(string.Empty);
                message.help = new PacketDataHelpMessage();
                message.cs = new PacketDataMessageCenterCSReward();
                message.type = "viral";
                this.listItem.Add(message);
            }
            // Flattens the valid items of every message into one list; null or empty lists
            // contribute nothing.
            for (var j = 0; j < res.m_MESSAGE_CENTER.msg.Count; j++)
            {
                var validItemList = res.m_MESSAGE_CENTER.msg[j].GetValidItemList();
                if ((validItemList != null) && (validItemList.Count > 0))
                {
                    for (var m = 0; m < validItemList.Count; m++)
                    {
                        list.Add(validItemList[m]);
                    }
                }
            }
            for (var k = 0; k < list.Count; k++)
            {
                item = list[k];
                if (item == null)
                {
                    continue;
                }
                // Skips "key" items and help items above the current level, e.g. gid 15 at level
                // 12 is skipped, while gid 12 is kept.
                if (item.type == "key")
                {
                    continue;
                }
                if ((item.help != null) && (item.help.gid > MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo))
                {
                    continue;
                }
                // Senders are split into rows of 5. For example, 12 senders give fullRowCount = 2
                // full rows, and remainderCount = 12 % 10 = 2 left in a last row. 3 senders give
                // fullRowCount = 0 and a single row of 3. An empty sender list adds no row.
                var rowSize = 5;
                var fullRowCount = item.send_uid.Count / rowSize;
                int remainderCount;
                if (fullRowCount == 0)
                {
                    remainderCount = item.send_uid.Count;
                }
                else
                {
                    remainderCount = item.send_uid.Count % (rowSize * fullRowCount);
                }
                // Row r takes senders 5r to 5r+4, e.g. row 1 of 12 senders takes indexes 5 to 9.
                for (var row = 0; row < fullRowCount; row++)
                {
                    var rowMessage = new PacketDataMessage();
                    rowMessage.send_uid = new List<string>();
                    rowMessage.action = item.action;
                    rowMessage.type = item.type;
                    for (var slot = 0; slot < rowSize; slot++)
                    {
                        rowMessage.send_uid.Add(item.send_uid[(rowSize * row) + slot]);
                    }
                    if (rowMessage.send_uid.Count != 0)
                    {
                        this.listItem.Add(rowMessage);
                    }
                }
                // The remainder row is added only when remainderCount > 0, so exact multiples of 5
                // produce no empty trailing row. Grouped rows carry no help or cs, so binding uses
                // the defaults.
                var remainderMessage = new PacketDataMessage();
                remainderMessage.send_uid = new List<string>();
                remainderMessage.action = item.action;
                remainderMessage.type = item.type;
                for (var l = 0; l < remainderCount; l++)
                {
                    remainderMessage.send_uid.Add(item.send_uid[(rowSize * fullRowCount) + l]);
                }
                if (remainderMessage.send_uid.Count != 0)
                {
                    this.listItem.Add(remainderMessage);
                }
            }
            // Level-help entries follow the grouped rows. Each keeps its own help object, so its
            // row binds the real gid and expire.
            if ((res.m_MESSAGE_CENTER.help != null) && (res.m_MESSAGE_CENTER.help.level != null))
            {
                for (var n = 0; n < res.m_MESSAGE_CENTER.help.level.Count; n++)
                {
                    var helpMessage = new PacketDataMessage();
                    helpMessage.send_uid = new List<string>();
                    helpMessage.send_uid.Add(res.m_MESSAGE_CENTER.help.level[n].send_uid);
                    helpMessage.action = res.m_MESSAGE_CENTER.help.level[n].action;
                    helpMessage.type = res.m_MESSAGE_CENTER.help.level[n].type;
                    helpMessage.help = res.m_MESSAGE_CENTER.help.level[n].help;
                    this.listItem.Add(helpMessage);
                }
            }
            // The invite entry is added only while no lucky letter is running.
            if (!MonoSingleton<PlayerDataManager>.Instance.isLuckyLetterMessageOn && showMessageInviteFriends)
            {
                message = new PacketDataMessage
                {
                    send_uid = new List<string>()
                };
                message.send_uid.Add(string.Empty);
                message.help = new PacketDataHelpMessage();
                message.cs = new PacketDataMessageCenterCSReward();
                message.type = "inviteFriends";
                this.listItem.Add(message);
            }
            if (showMessageRequestLifeFriends)
            {
                message = new PacketDataMessage
                {
                    send_uid = new List<string>()
                };
                message.send_uid.Add(string.Empty);
                message.help = new PacketDataHelpMessage();
                message.cs = new PacketDataMessageCenterCSReward();
                message.type = "requestLifeFriends";
                this.listItem.Add(message);
            }
            // The spinner is hidden before the rows are built.
            if (this.objLoading)
            {
                this.objLoading.SetActive(false);
            }
            this.MakeListItem();
        }
    }

    /// <summary>
    /// Creates at most 12 rows. For example, 20 entries give 12 rows, but MessageCount is set to 20
    /// because it uses the full listItem count. Each row's friend-permission UI is hidden.
    /// </summary>
    private void MakeListItem()
    {
        this.content.gameObject.SetActive(true);
        for (var i = 0; i < Mathf.Min(12, this.listItem.Count); i++)
        {
            var itemObj = UnityEngine.Object.Instantiate(PrefabItemsFriendRanking);
            itemObj.transform.SetParent(this.content.transform, false);
            itemObj.GetComponent<ItemsLobbyMessage>().SetItem(this.listItem[i].send_uid, this.listItem[i].action, this.listItem[i].type, (this.listItem[i].send_uid.Count <= 0) ? string.Empty : this.listItem[i].send_uid[0], (this.listItem[i].help != null) ? this.listItem[i].help.gid : 0, (this.listItem[i].help != null) ? this.listItem[i].help.expire : 0, (this.listItem[i].cs != null) ? this.listItem[i].cs.idx : -1, (this.listItem[i].cs != null) ? this.listItem[i].cs.value : 0, (this.listItem[i].cs != null) ? this.listItem[i].cs.mid : -1);
            itemObj.GetComponent<ItemsLobbyMessage>().friendPermissionUI.SetActive(false);
            this.listObj.Add(itemObj);
        }
        this.MakeItem_LovelyFriend();
        MonoSingleton<PlayerDataManager>.Instance.MessageCount = this.listItem.Count;
    }

    /// <summary>
    /// When offline, only the connection-lost popup opens. Otherwise loading is shown and a
    /// Facebook login starts, tagged as coming from the message center.
    /// </summary>
    public void OnPressButtonLogin()
    {
        SoundSFX.Play(SFXIndex.ButtonClick, false, 0f, null);
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost, true, null, null, null, false, false, false, false, false);
        }
        else
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
            MonoSingleton<FacebookManager>.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.Message_Center);
        }
    }

    public void OnPressButtonAgreePermission()
    {
        // The loading shown here is hidden by waitNetworkAccept on any reply.
        NetRequestLovelyFriendPermission.Request(1, new WebCommand<ResPacketLovelyFriendPermission>.NetReqCompleteHandler(this.waitNetworkAccept));
        MonoSingleton<UIManager>.Instance.ShowLoading();
    }

    /// <summary>
    /// Hides loading first whatever the result. On success it requests the app event value, stores
    /// the new is_agree_friend, requests the friend list, opens the lovely-friend popup and closes
    /// the right sub menu.
    /// </summary>
    private void waitNetworkAccept(ResPacketLovelyFriendPermission res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        if ((res != null) && ((res.m_SET_USER_EXTRA_INFO != null) && !res.IsError()))
        {
            this.SendAppEventAccept();
            MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend = res.m_SET_USER_EXTRA_INFO.user_extra.is_agree_friend;
            NetRequestFriendList.Request(1, new WebCommand<ResPacketFriendList>.NetReqCompleteHandler(this.WaitNetworkFriendList));
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriend, true, null, null, null, false, false, false, false, false);
            MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu.OnPressClose();
        }
    }

    private void WaitNetworkFriendList(ResPacketFriendList res)
    {
        // The friend list is stored only when myinfo is also present, although only friend_list is
        // used.
        if ((res != null) && (!res.IsError() && ((res.m_META_FRIEND_LIST != null) && (res.m_META_FRIEND_LIST.myinfo != null))))
        {
            MonoSingleton<PlayerDataManager>.Instance.recommend_lovelyfriend_list = res.m_META_FRIEND_LIST.friend_list;
        }
    }

    /// <summary>
    /// Forwards the current value of the popup-open app event after the "get" request completes.
    /// </summary>
    private void WaitNetworkAppEventGet(ResPacketAppEvent res)
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventValentineAcceptUsers(true, NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open));
    }

    private void SendAppEventAccept()
    {
        NetRequestAppEvent.Request(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open, "get", new WebCommand<ResPacketAppEvent>.NetReqCompleteHandler(this.WaitNetworkAppEventGet));
    }
}
