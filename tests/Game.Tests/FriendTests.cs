/*
 * Drives the friend features against the test server, using a second player, OtherPlayer, that
 * sends its own requests. It covers lovely friend requests and confirmations, lives sent between
 * friends, signing in from the heart shop with a Facebook friend, the rankings for signed-in and
 * guest players, and the message center's invite. The helpers open the lovely friends popup after
 * passing its agreement, switch its tabs and press the first row. Each helper waits until the
 * popup's loading flags clear, so the next step sees finished data.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class FriendTests : GameTest
{
    static T Find<T>() where T : MonoBehaviour
    {
        // Returns the first T on an active object, in the order AllObjects gives, or null when
        // none is shown.
        return Engine.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).FirstOrDefault();
    }

    OtherPlayer AgreedPlayer()
    {
        var other = new OtherPlayer(Server, "friend-device");
        // Agrees to lovely friends as the other player, before the tests look for it in the
        // player's tabs.
        other.Send("meta/friend/m_json_friend_permission.php", new JObject { ["is_agree_friend"] = 1 });
        return other;
    }

    /// <summary>The lobby's lovely friends button: the agreement first, then the friends popup.</summary>
    static PopupLovelyFriend OpenLovelyFriends()
    {
        ((SceneLobby)MonoSingleton<SceneControlManager>.Instance.CurrentScene).OnPressLovelyFriend();
        // The introduce popup is accepted when it shows; otherwise the friends popup opens
        // directly.
        if (Popups.CurrentPopup is PopupLovelyFriendIntroduce introduce)
        {
            Engine.Frame();
            introduce.OnPressAccept();
        }
        RunUntil(() => Popups.CurrentPopup is PopupLovelyFriend);
        Engine.Frame();
        // Also waits on the static isLoading flag, so the popup is returned with its list loaded.
        RunUntil(() => !PopupLovelyFriend.isLoading);
        return (PopupLovelyFriend)Popups.CurrentPopup;
    }

    static void ShowTab(PopupLovelyFriend popup, PopupLovelyFriendType tab)
    {
        popup.SetData(tab);
        RunUntil(() => !PopupLovelyFriend.isLoading);
    }

    static void PressRow()
    {
        Find<ItemLovelyFriend>().OnClick();
        // The click starts a request, and the wait on isItemLoading keeps the next step from
        // running before that request ends.
        RunUntil(() => !PopupLovelyFriend.isItemLoading);
    }

    [Fact]
    public void ARequestAcceptedMakesBothFriendsWithTheFriendOnTheMap()
    {
        LogIn();
        var other = AgreedPlayer();
        var popup = OpenLovelyFriends();
        ShowTab(popup, PopupLovelyFriendType.Request);
        Assert.Equal(other.uid, Find<ItemLovelyFriend>().uid);
        // Pressing the other player's row in the Request tab sends the request, which the other
        // player then accepts.
        PressRow();

        // Type 1 is the acceptance the other player sends, after which the player's Receive tab
        // offers Confirm.
        Assert.Equal("success", (string)other.Send("meta/friend/m_json_friend_status.php", new JObject { ["type"] = 1, ["friend_uid"] = Player.myInfo.uid })["m_META_FRIEND_STATUS"]["result"]);
        ShowTab(popup, PopupLovelyFriendType.Receive);
        Assert.Equal(ItemLovelyFriendType.Confirm, Find<ItemLovelyFriend>().type);
        PressRow();

        // After Confirm the friend's status is 2, and the friend's profile frame appears on the
        // lobby map.
        Assert.Equal(2, Player.lovelyFriend_list[other.uid].status);
        Assert.NotNull(MonoSingleton<LobbyManager>.Instance.MapContent.GetComponentInChildren<UILobbyProfileFrame>());
        var theirFriends = other.Send("meta/friend/m_json_friend_list.php", new JObject { ["r_type"] = 2 })["m_META_FRIEND_LIST"]["friend_list"];
        // The other player's own list, requested with r_type 2, holds exactly this player.
        Assert.Equal(Player.myInfo.uid, (string)theirFriends.Single()["uid"]);
    }

    [Fact]
    public void ALifeSentToALovelyFriendReachesItsInboxOnceADay()
    {
        LogIn();
        var other = AgreedPlayer();
        var popup = OpenLovelyFriends();
        // Type 0 sends a request to the player, and pressing the Receive tab's row accepts it.
        other.Send("meta/friend/m_json_friend_status.php", new JObject { ["type"] = 0, ["friend_uid"] = Player.myInfo.uid });
        ShowTab(popup, PopupLovelyFriendType.Receive);
        PressRow();
        Assert.True(Player.lovelyFriend_list.ContainsKey(other.uid));

        ShowTab(popup, PopupLovelyFriendType.Friend);
        Find<ItemLovelyFriend>().OnClick();
        // In the Friend tab, clicking the row sends a life, and rlife_send_time becomes 1.
        RunUntil(() => Player.lovelyFriend_list[other.uid].rlife_send_time == 1);
        Assert.Equal(1, Player.lovelyFriend_list[other.uid].rlife_send_time);
        Assert.False(PopupLovelyFriend.isItemLoading);
        Assert.Equal(1, other.Send("m_json_message_center.php")["m_MESSAGE_CENTER"]["msg"].Single()["rlife"]["send_uid"].Count());

        ResPacketGiftSend again = null;
        NetRequestGiftSend.Request(other.uid, "send", "rlife", res => again = res);
        RunUntil(() => again != null);
        // A second send on the same day fails, and the inbox still has one sender.
        Assert.True(again.IsError());
        Assert.Equal(1, other.Send("m_json_message_center.php")["m_MESSAGE_CENTER"]["msg"].Single()["rlife"]["send_uid"].Count());
    }

    [Fact]
    public void SigningInFromTheHeartShopLinksTheTestUserAndRanksTheFacebookFriends()
    {
        LogIn();
        var other = FacebookFriend();
        other.Send("m_json_add_star.php", new JObject { ["gid"] = 1, ["star_point"] = 3 });

        MonoSingleton<UIManager>.Instance.OnPopupShopLife();
        Engine.Frame();
        ((PopupShopLife)Popups.CurrentPopup).OnPressButtonLogin();
        // Waits for friend 2001 and the Facebook name to arrive after the login.
        RunUntil(() => Player.dicFriendsInfo.ContainsKey("2001") && !string.IsNullOrEmpty(FacebookManager.FBName));
        Assert.Equal("Test", FacebookManager.FBName);

        var menu = MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu;
        menu.Open(true);
        // The friend's three stars put it first, so the signed-in player's pinned row shows rank
        // 2.
        RunUntil(() => menu.panelRanking.MyBottomRankingInfo.ranking == 2);
        Assert.Equal(Player.FbID, menu.panelRanking.MyBottomRankingInfo.uid);
        Assert.Equal("Bob", Find<ItemsLobbyRanking>().TextName.text);
    }

    [Fact]
    public void AGuestsRankingListsItsLovelyFriendsByStars()
    {
        LogIn();
        var other = AgreedPlayer();
        OpenLovelyFriends();
        other.Send("meta/friend/m_json_friend_status.php", new JObject { ["type"] = 0, ["friend_uid"] = Player.myInfo.uid });
        other.Send("m_json_add_star.php", new JObject { ["gid"] = 1, ["star_point"] = 3 });
        ResPacketFriendStatus accepted = null;
        NetRequestFriendStatus.Request(1, other.uid, res => accepted = res);
        RunUntil(() => accepted != null);
        // Refreshing the player info brings the accepted friend into lovely friend_list.
        Player.RefreshServerPlayerInfoData();
        RunUntil(() => Player.lovelyFriend_list.ContainsKey(other.uid));
        Popups.CloseAllPopup(false);

        var menu = MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu;
        menu.Open(true);
        RunUntil(() => menu.panelRanking.MyBottomRankingInfo.ranking == 2);
        Assert.Equal(Player.myInfo.uid, menu.panelRanking.MyBottomRankingInfo.uid);
        Assert.Equal(other.uid, Find<ItemsLobbyRanking>().uid);

        // The pinned row, at the bottom of the view, hides while the player's own row is in view,
        // also when a scroll has recycled the rows: the player's row object shows the friend and
        // the friend's shows the player.
        var panel = menu.panelRanking;
        // The pinned row is left out, so only the scrolled rows are swapped.
        var rows = Engine.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<ItemsLobbyRanking>()).Where(row => row != panel.MyBottomRankingInfo).ToList();
        var mine = rows.Single(row => row.uid == Player.myInfo.uid);
        var friends = rows.Single(row => row.uid == other.uid);
        panel.MyBottomRankingInfo.transform.position = new Vector3(0, -1000, 0);
        panel.GetReplaceObject(mine.gameObject, 0);
        // Index 0 is the friend at rank 1 and index 1 is the player at rank 2, so the two objects
        // swap what they show.
        panel.GetReplaceObject(friends.gameObject, 1);
        Engine.Frame();
        Assert.False(panel.MyBottomRankingInfo.gameObject.activeSelf);
    }

    [Fact]
    public void AGuestAgreesToLovelyFriendsFromTheRankingPanel()
    {
        LogIn();
        var menu = MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu;
        menu.Open(true);
        // A guest who has not agreed sees the agreement UI in the ranking panel.
        Assert.True(menu.panelRanking.permissionAgreeUI.activeSelf);
        menu.panelRanking.OnPressButtonAgreePermission();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupLovelyFriend);
        Assert.Equal(1, Player.userExtraInfo.is_agree_friend);
        // Agreeing opens the lovely friends popup and closes the side menu's panel.
        Assert.False(menu.ObjPanel.activeSelf);
    }

    [Fact]
    public void ABetterScorePostsTheFacebookFriendsPassed()
    {
        SignInWithAFriend();
        Player.RefreshServerPlayerInfoData();
        RunUntil(() => Player.NeighborFriendsCount == 1);
        // Level 1 is cleared twice, first with 1000 and then with 2000, so the second clear is a
        // better score.
        for (int score = 1000; score <= 2000; score += 1000)
        {
            var ball = MonoSingleton<LobbyManager>.Instance.GetLevelBall(0);
            ball.gid = 1;
            ball.OnPressButton();
            var start = (PopupGameStart)Popups.CurrentPopup;
            Engine.Frame();
            start.OnEventButtonGamePlay();
            RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneGame);
            Engine.Frame();
            ((SceneGame)MonoSingleton<SceneControlManager>.Instance.CurrentScene).OnBoardCleared(score, 3);
            RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby);
            Engine.Run(1f);
            Popups.CloseAllPopup(false);
        }
        RunUntil(() => !MonoSingleton<FacebookManager>.Instance.isUpScore);
        Player.RefreshServerPlayerInfoData();
        // Once the score upload has finished, the refreshed info shows one friend passed.
        RunUntil(() => Player.NeighborFriendsPart == 1);
    }

    [Fact]
    public void TheMessageCentersInviteAsksTheFacebookFriends()
    {
        SignInWithAFriend();
        // The lucky letter message is turned off before the message panel opens.
        UILobbyPanelMessage.showMessageLuckyLetter = false;
        MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu.Open(false);
        ItemsLobbyMessage invite = null;
        RunUntil(() => (invite = Engine.AllObjects().SelectMany(o => o.GetComponents<ItemsLobbyMessage>()).FirstOrDefault(r => r.TextTitle.text == "UI_MessageCenter_InviteFriendsTitle")) != null);
        // The invite row's button logs the Facebook friend's id, 2001.
        Assert.Contains("invited from Message_Center: 2001", ConsoleDuring(invite.OnPressSendOrReceiveButton, "invited"));
    }
}
