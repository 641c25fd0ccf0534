/*
 * Exercises the lobby message center against a friend account on the same server. The friend posts
 * gifts, requests and level help through Send, and the player opens the center and presses its
 * rows. The tests then check the player's goods and the friend's inbox, which InboxOf reads back
 * from the server. Rows walks the list content, and Row finds a row by its title key.
 * OpenMessageCenter waits until at least one row exists, because the list fills over several
 * frames. Several tests also show that a reward can be taken only once.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MessageTests : GameTest
{
    static LobbyManager.RightSubMenu Menu => MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu;

    static void Send(OtherPlayer from, string path, string action, string type, JObject extra = null)
    {
        // The request names the player as s_uid, the receiver, along with the action and the send
        // type; extra fields such as a level gid are merged in. The reply's first property must
        // carry the result "success".
        var req = new JObject { ["s_uid"] = Player.FbID, ["action_type"] = action, ["send_type"] = type };
        if (extra != null) req.Merge(extra);
        Assert.Equal("success", (string)from.Send(path, req).Properties().First().Value["result"]);
    }

    static ItemsLobbyMessage[] OpenMessageCenter()
    {
        Menu.Open(false);
        Engine.Frame();
        RunUntil(() => Rows().Length > 0);
        return Rows();
    }

    static ItemsLobbyMessage[] Rows()
    {
        Transform content = Menu.panelMessage.content.transform;
        // A child of the list content may hold more than one row component, so they are flattened.
        // Where(r => r) uses Unity's object truth test to drop rows that have already been
        // destroyed.
        return Enumerable.Range(0, content.childCount).SelectMany(i => content.GetChild(i).GetComponents<ItemsLobbyMessage>()).Where(r => r).ToArray();
    }

    static ItemsLobbyMessage Row(string title)
    {
        // Single throws on zero or on several matches, so the title must appear exactly once in
        // the list.
        return Rows().Single(r => r.TextTitle.text == title);
    }

    static JToken InboxOf(OtherPlayer player)
    {
        return player.Send("m_json_message_center.php")["m_MESSAGE_CENTER"];
    }

    [Fact]
    public void TheMessageCenterListsTheInboxAndTheBadgeCountsIt()
    {
        var friend = SignInWithAFriend();
        Send(friend, "m_json_gift_send.php", "send", "life");
        Send(friend, "m_json_gift_send.php", "req", "life");

        // Both messages the friend sent appear, along with the service reward row that the fresh
        // account already has.
        var titles = OpenMessageCenter().Select(r => r.TextTitle.text).ToList();
        Assert.Contains("UI_MessageCenter_LifeAcceptTitle", titles);
        Assert.Contains("UI_MessageCenter_LifeRequestTitle", titles);
        Assert.Contains("UI_MessageCenter_CSRewardTitle", titles);
        Assert.Equal(Player.MessageCount.ToString(), MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.text);
        // The badge text and the player's message count must both match the number of rows listed.
        Assert.Equal(titles.Count, Player.MessageCount);
    }

    [Fact]
    public void AcceptingALifeGiftAddsALifeAndRemovesTheMessage()
    {
        var friend = SignInWithAFriend();
        // Losing a life first leaves room under the cap of 5, so taking the gift brings the count
        // back to 5.
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        Send(friend, "m_json_gift_send.php", "send", "life");
        OpenMessageCenter();
        var row = Row("UI_MessageCenter_LifeAcceptTitle");
        row.OnPressSendOrReceiveButton();
        // The row is destroyed once the gift is taken, and Unity's destroyed-object test then
        // makes !row true.
        RunUntil(() => !row);
        Assert.Equal(5, Player.LifeCount);

        OpenMessageCenter();
        Assert.DoesNotContain(Rows(), r => r.TextTitle.text == "UI_MessageCenter_LifeAcceptTitle");
    }

    [Fact]
    public void AnsweringALifeRequestSendsTheFriendALife()
    {
        var friend = SignInWithAFriend();
        Send(friend, "m_json_gift_send.php", "req", "life");
        OpenMessageCenter();
        var row = Row("UI_MessageCenter_LifeRequestTitle");
        row.OnPressSendOrReceiveButton();
        RunUntil(() => !row);

        // The friend's inbox now holds exactly one message, a life send from this player, so
        // answering a request sends a gift back.
        var life = InboxOf(friend)["msg"].Single()["life"];
        Assert.Equal("send", (string)life["action"]);
        Assert.Equal(Player.FbID, (string)life["send_uid"].Single());
    }

    [Fact]
    public void AcceptingAKeyRaisesTheBonusLevelKeys()
    {
        var friend = SignInWithAFriend();
        Send(friend, "m_json_key_send.php", "send", "key");
        OpenMessageCenter();
        // The center leaves key messages out of its list; a row of its prefab is bound to the key as the list binds a message.
        var row = Object.Instantiate(Menu.panelMessage.PrefabItemsFriendRanking).GetComponent<ItemsLobbyMessage>();
        // The row is bound to the sender uid "2001" as a key send, and the same uid must show up
        // in the bonus level keys.
        row.SetItem(new System.Collections.Generic.List<string> { "2001" }, "send", "key");
        row.OnPressSendOrReceiveButton();
        RunUntil(() => Player.BonusLevelKeys.Count == 1);
        Assert.Equal("2001", Player.BonusLevelKeys[0].s_uid);
        Assert.Empty(InboxOf(friend)["msg"]);
    }

    [Fact]
    public void AServiceRewardGrantsItsCoinsOnce()
    {
        SignInWithAFriend();
        OpenMessageCenter();
        Row("UI_MessageCenter_CSRewardTitle").OnPressSendOrReceiveButton();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);
        // The service reward raises the coins from 500 to 600.
        Assert.Equal(600, Player.Coin);

        ResPacketGiftGet again = null;
        // Claiming the same reward again directly, with mid 1, must come back as an error.
        NetRequestGiftGet.Request(new ReqPacketGiftGet { action_type = "rwd", send_type = "cs", s_uid = "cs", mid = 1 }, res => again = res);
        RunUntil(() => again != null);
        Assert.True(again.IsError());
    }

    [Fact]
    public void TheAliensLastVisitGivesAHammerOnce()
    {
        // Zeroing both wait ticks makes the visit come at once, and a maximum of 1 allows only one
        // visit.
        SignInWithAFriend(data => { data["options"]["viralWaitTick"] = data["options"]["viralConditionWaitTick"] = 0; data["options"]["maxViralCount"] = 1; });
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        RunUntil(() => UILobbyPanelMessage.showMessageViral);
        int hammers = Player.BoosterCount[(int)Booster.BoosterType.Hammer];
        OpenMessageCenter();
        Engine.Frame();
        // The alien row is the only row with speech text.
        var alien = Rows().Single(r => r.TextAlienSpeech.text != "");
        alien.OnPressYes();
        alien.OnPressClose();
        // Pressing yes and then close adds one hammer to the count read before the center opened.
        Assert.Equal(hammers + 1, (int)Player.BoosterCount[(int)Booster.BoosterType.Hammer]);

        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(1f);
        OpenMessageCenter();
        Engine.Frame();
        // After the lobby reloads, the single allowed visit has been used, so no alien row
        // appears.
        Assert.DoesNotContain(Rows(), r => r.TextAlienSpeech.text != "");
    }

    [Fact]
    public void TheLuckyLetterGivesItsLifeOnce()
    {
        SignInWithAFriend();
        // A life is taken first so the letter's life can bring the count back to 5.
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        OpenMessageCenter();
        Row("UI_MessageCenter_LuckyLetterTitle").OnPressSendOrReceiveButton();
        ((PopupLuckyLetter)Popups.CurrentPopup).OnPressClaim();
        Assert.Equal(5, Player.LifeCount);

        OpenMessageCenter();
        Assert.DoesNotContain(Rows(), r => r.TextTitle.text == "UI_MessageCenter_LuckyLetterTitle");
    }

    [Fact]
    public void HelpingAFriendsLevelEarnsTheFriendALife()
    {
        var friend = SignInWithAFriend();
        // The gid names level 1 as the level the friend asks help with.
        Send(friend, "m_json_level_send.php", "req", "level", new JObject { ["gid"] = 1 });
        OpenMessageCenter();
        Engine.Frame();
        // The help row is the only row with time limit text.
        Rows().Single(r => r.TextHelpTimeLimit.text != "").OnPressButtonHelpLevelPlay();
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game);
        Assert.True(Player.isDoingFriendHelp);
        Engine.Run(1f);
        ((SceneGame)MonoSingleton<SceneControlManager>.Instance.CurrentScene).OnBoardCleared(1500, 3);
        // Clearing the level in help mode posts a reward message to the friend; the test polls
        // until the friend's inbox is no longer empty.
        RunUntil(() => InboxOf(friend)["msg"].Any());
        Assert.Equal("rwd", (string)InboxOf(friend)["msg"].Single()["level"]["action"]);
    }

    [Fact]
    public void AnAdLifeRowShowsTheServersLifeReward()
    {
        SignInWithAFriend();
        ItemsLobbyMessage row = OpenMessageCenter()[0];
        // The first row is rebound as an ads life message, and one of its texts must read "+"
        // followed by the server table's life reward count.
        row.SetItem(new System.Collections.Generic.List<string>(), "", "ads_life");
        Assert.Contains(row.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "+" + MonoSingleton<ServerDataTable>.Instance.messageLifeRewardCount);
    }
}
