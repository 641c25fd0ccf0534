/*
 * Shows a star-point leaderboard of friends plus the player, with a separate pinned row for the
 * player. InitWhenLogin resets the scroll list, shows a spinner and, when online, requests user
 * info for every uid in dicFriendsInfo. InitItems merges app friends, lovely friends and the
 * player into allUsers, sorts by star points, finds myRanking and creates the first rows.
 * GetReplaceObject rebinds a row to an index and tracks which row currently shows the player.
 * Update uses that tracking to decide whether MyBottomRankingInfo is shown.
 */
using Dorteria.UnityEngine.UI.Ext;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UILobbyPanelRanking : MonoBehaviour, IEventDynamicScrollRect
{
    public DynamicScrollRect dynamicScrollRect;
    public GameObject guestLoginUI;
    public GameObject permissionAgreeUI;
    public float ItemSize;
    public float ItemSpacing;
    public ItemsLobbyRanking MyBottomRankingInfo;
    /// <summary>
    /// Row currently bound to the player's uid, or null when no created row shows the player.
    /// </summary>
    private ItemsLobbyRanking myRankingItems;
    private GameObject objLoading;
    public GameObject PrefabItemsFriendRanking;
    /// <summary>
    /// Sorted leaderboard data; a list index i is shown as rank i + 1.
    /// </summary>
    private readonly List<RankingInfo> allUsers = new List<RankingInfo>();
    /// <summary>
    /// The player's 1-based rank, set by InitItems; it stays at 1 until the first successful load.
    /// </summary>
    private int myRanking = 1;

    /// <summary>
    /// If the row was showing the player, tracking is dropped before it is rebound to another
    /// index, and it is set again if the new entry is the player. For example, index 0 binds as
    /// rank 1.
    /// </summary>
    public GameObject GetReplaceObject(GameObject replaceObj, int index)
    {
        var rankingItem = replaceObj.GetComponent<ItemsLobbyRanking>();
        if (rankingItem.uid == this.MyBottomRankingInfo.uid)
        {
            this.myRankingItems = null;
        }
        rankingItem.SetItem(index + 1, this.allUsers[index]);
        if (this.allUsers[index].uid == this.MyBottomRankingInfo.uid)
        {
            this.myRankingItems = rankingItem;
        }
        return replaceObj;
    }

    private void Update()
    {
        // Nothing is done until a leaderboard has loaded.
        if (this.allUsers.Count > 0)
        {
            // With no row showing the player, the pinned row is shown once the first listed row's
            // ranking is at or above myRanking. It is never hidden from this branch.
            if (this.myRankingItems == null)
            {
                if (!this.MyBottomRankingInfo.gameObject.activeSelf)
                {
                    var firstListItem = this.dynamicScrollRect.GetFirstListItem();
                    if (firstListItem && (this.myRanking >= firstListItem.GetComponent<ItemsLobbyRanking>().ranking))
                    {
                        this.MyBottomRankingInfo.gameObject.SetActive(true);
                    }
                }
            }
            else if ((this.myRankingItems.uid == this.MyBottomRankingInfo.uid) && (this.myRankingItems.transform.position.y >= this.MyBottomRankingInfo.transform.position.y))
            {
                if (this.MyBottomRankingInfo.gameObject.activeSelf)
                {
                    this.MyBottomRankingInfo.gameObject.SetActive(false);
                }
            }
            else if (!this.MyBottomRankingInfo.gameObject.activeSelf)
            {
                this.MyBottomRankingInfo.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A null, failed or user-less response only hides the spinner and keeps the previous allUsers.
    /// </summary>
    private void InitItems(ResPacketUsersInfo res)
    {
        if (((res != null) && (res.m_GAME_INFO != null)) && ((res.m_GAME_INFO.User != null) && !res.IsError()))
        {
            this.allUsers.Clear();
            foreach (PacketDataAppFriend friend in res.m_GAME_INFO.User.App_Friends)
            {
                // App friends are kept only if already in dicFriendsInfo, whose entry is refreshed
                // with the new data; they rank as Facebook users with name_no 0.
                if ((friend != null) && MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(friend.uid))
                {
                    MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo[friend.uid] = friend;
                    var item = new RankingInfo
                    {
                        uid = friend.uid,
                        name = MonoSingleton<PlayerDataManager>.Instance.GetFacebookName(friend.uid),
                        starPoint = friend.star_point,
                        name_no = 0,
                        loginType = 1
                    };
                    this.allUsers.Add(item);
                }
            }
            foreach (PacketDataFriend lovelyFriend in res.m_GAME_INFO.User.friend_list)
            {
                // Lovely friends already listed as app friends are skipped, which prevents
                // duplicates; others must be in lovelyFriend_list.
                if (((lovelyFriend != null) && !MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(lovelyFriend.uid)) && MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.ContainsKey(lovelyFriend.uid))
                {
                    MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[lovelyFriend.uid] = lovelyFriend;
                    var lovelyFriendItem = new RankingInfo
                    {
                        uid = lovelyFriend.uid,
                        name = lovelyFriend.name,
                        starPoint = lovelyFriend.star_point,
                        name_no = lovelyFriend.name_no,
                        loginType = lovelyFriend.login_type
                    };
                    this.allUsers.Add(lovelyFriendItem);
                }
            }
            var myRankingInfo = new RankingInfo();
            // The player's entry uses FbID and loginType 1 when signed in to Facebook, and
            // otherwise the guest uid, guest name and loginType 0.
            if (MonoSingleton<FacebookManager>.Instance.IsLogin)
            {
                myRankingInfo.uid = MonoSingleton<PlayerDataManager>.Instance.FbID;
                myRankingInfo.name = MonoSingleton<PlayerDataManager>.Instance.GetFacebookName(myRankingInfo.uid);
                myRankingInfo.starPoint = MonoSingleton<PlayerDataManager>.Instance.TotalStarPoint;
                myRankingInfo.name_no = 0;
                myRankingInfo.loginType = 1;
                this.allUsers.Add(myRankingInfo);
            }
            else
            {
                myRankingInfo.uid = MonoSingleton<PlayerDataManager>.Instance.myInfo.uid;
                myRankingInfo.name = res.m_GAME_INFO.User.my_guest_info.name;
                myRankingInfo.starPoint = MonoSingleton<PlayerDataManager>.Instance.TotalStarPoint;
                myRankingInfo.name_no = res.m_GAME_INFO.User.my_guest_info.name_no;
                myRankingInfo.loginType = 0;
                this.allUsers.Add(myRankingInfo);
            }
            if (this.allUsers.Count > 0)
            {
                // Sorts by descending star points; List.Sort is not stable, so ties may appear in
                // any order.
                this.allUsers.Sort(new Comparison<RankingInfo>(this.CompareStarPoint));
            }
            // Ranking is 1-based: the player's row is the one of myRankingInfo (FbID when signed in).
            for (var i = 0; i < this.allUsers.Count; i++)
            {
                if (this.allUsers[i].uid == myRankingInfo.uid)
                {
                    this.myRanking = i + 1;
                    break;
                }
            }
            // Tracking is reset because the rows created below replace the old ones.
            this.myRankingItems = null;
            this.MyBottomRankingInfo.SetItem(this.myRanking, myRankingInfo);
            var rowObjects = new List<GameObject>();
            // Creates at most 18 row objects while Init receives the full count; GetReplaceObject
            // binds a given row object to any index.
            for (var j = 0; j < Mathf.Min(18, this.allUsers.Count); j++)
            {
                var row = Instantiate(PrefabItemsFriendRanking);
                row.transform.SetParent(this.dynamicScrollRect.content.transform, false);
                row.GetComponent<ItemsLobbyRanking>().SetItem(j + 1, this.allUsers[j]);
                rowObjects.Add(row);
                if (this.allUsers[j].uid == myRankingInfo.uid)
                {
                    this.myRankingItems = row.GetComponent<ItemsLobbyRanking>();
                }
            }
            this.dynamicScrollRect.Init(this, rowObjects, this.allUsers.Count, this.ItemSize, this.ItemSpacing, 1, 0f, 0f);
            if (this.objLoading)
            {
                this.objLoading.SetActive(false);
            }
        }
        else if (this.objLoading)
        {
            this.objLoading.SetActive(false);
        }
    }

    /// <summary>
    /// Negated comparison gives descending order, e.g. 30 stars sorts before 12.
    /// </summary>
    private int CompareStarPoint(RankingInfo x, RankingInfo y) =>
        -x.starPoint.CompareTo(y.starPoint);

    public void InitWhenLogin()
    {
        this.MyBottomRankingInfo.gameObject.SetActive(false);
        this.permissionAgreeUI.SetActive(false);
        this.guestLoginUI.SetActive(false);
        this.dynamicScrollRect.RemoveAllListObjects();
        // Scrolls the list back to the top before it is refilled.
        this.dynamicScrollRect.content.transform.localPosition = Vector3.zero;
        if (this.objLoading == null)
        {
            this.objLoading = (GameObject) Instantiate(MonoSingleton<UIManager>.Instance.PrefabLoadingAnimation);
            this.objLoading.transform.SetParent(base.transform, false);
            this.objLoading.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            this.objLoading.transform.localPosition = new Vector3(12f, -7f, 0f);
        }
        else
        {
            this.objLoading.SetActive(true);
        }
        // Joins the friend uids with commas, e.g. three friends give "a,b,c"; an empty dictionary
        // gives an empty string.
        var builder = new StringBuilder();
        var data = new ReqPacketUsersInfo();
        var appendedCount = 0;
        foreach (PacketDataAppFriend friend in MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.Values)
        {
            if (appendedCount > 0)
            {
                builder.Append(",");
            }
            builder.Append(friend.uid);
            appendedCount++;
        }
        data.app_users = builder.ToString();
        // When offline, the spinner is hidden and InitItems never runs.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
        {
            if (this.objLoading)
            {
                this.objLoading.SetActive(false);
            }
        }
        else
        {
            NetRequestUsersInfo.Request(data, new WebCommand<ResPacketUsersInfo>.NetReqCompleteHandler(this.InitItems));
        }
    }

    public void InitWhenLogout()
    {
        this.MyBottomRankingInfo.gameObject.SetActive(false);
        NetRequestAppEventManager.SendAppEventSet(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open);
        this.permissionAgreeUI.SetActive(true);
    }

    public void InitWithoutPermission()
    {
        this.MyBottomRankingInfo.gameObject.SetActive(false);
        this.guestLoginUI.SetActive(false);
        this.permissionAgreeUI.SetActive(false);
    }

    private void OnDisable()
    {
        this.dynamicScrollRect.RemoveAllListObjects();
    }

    /// <summary>
    /// When offline, only the connection-lost popup opens. Otherwise loading is shown and a
    /// Facebook login starts, tagged as coming from the leaderboard.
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
            MonoSingleton<FacebookManager>.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.Leader_Board__x__Lobby_Popup);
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
    /// is_agree_friend, requests the friend list, opens the lovely-friend popup and closes the
    /// right sub menu.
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
        // The friend list is stored only when myinfo is also present.
        if ((res != null) && (!res.IsError() && ((res.m_META_FRIEND_LIST != null) && (res.m_META_FRIEND_LIST.myinfo != null))))
        {
            MonoSingleton<PlayerDataManager>.Instance.recommend_lovelyfriend_list = res.m_META_FRIEND_LIST.friend_list;
        }
    }

    private void WaitNetworkAppEventGet(ResPacketAppEvent res)
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventValentineAcceptUsers(true, NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open));
    }

    private void SendAppEventAccept()
    {
        NetRequestAppEvent.Request(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open, "get", new WebCommand<ResPacketAppEvent>.NetReqCompleteHandler(this.WaitNetworkAppEventGet));
    }
}

/// <summary>
/// One leaderboard entry. InitItems sets loginType 1 for app friends and a Facebook-signed-in
/// player, 0 for a guest player, and copies login_type for lovely friends.
/// </summary>
public class RankingInfo
{
    public string name;
    public int starPoint;
    public string uid;
    public int name_no;
    public int loginType;
}
