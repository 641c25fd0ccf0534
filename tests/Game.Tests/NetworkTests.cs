/*
 * Covers the client's traffic with the server: title login and sync, backup of goods, offline play
 * synced at the next login, failures that hand null to a handler, the title's retry after a lost
 * connection, and refusal of requests that lack the session key. The tests that expect a failure
 * send their requests before any server is running. StartServer starts one partway through a test.
 */
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest
{
    [Fact]
    public void TheTitleLogsInSyncsThePlayerAndLoadsTheLobby()
    {
        LogIn();

        var player = MonoSingleton<PlayerDataManager>.Instance;
        Assert.True(SceneTitle.IsGameServerLogined);
        Assert.Equal(500, player.Coin);
        Assert.Equal(5, player.MaxLifeCount);
        Assert.StartsWith("u", player.myInfo.uid);
        Assert.False(string.IsNullOrEmpty(player.UserSignedKey));
        Assert.NotEmpty(MonoSingleton<ServerDataTable>.Instance.m_dicTableItemShop);
    }

    [Fact]
    public void ThePlayersGoodsAreBackedUpOnTheServer()
    {
        LogIn();
        string backup = MonoSingleton<PlayerDataManager>.Instance.GetJsonSaveDataForBackup();
        Assert.Contains("\"HeartCount\":5", backup);
        Assert.Contains("goods backed up: " + backup, ConsoleDuring(() => NetRequestSetUserSavedata.Request(backup), "goods backed up"));
    }

    [Fact]
    public void ALevelPlayedWithoutTheServerIsSyncedAtTheNextLogin()
    {
        var network = MonoSingleton<NetworkManager>.Instance;
        bool started = false;
        // With no server, the game start handler receives null, and the manager then flags the
        // start as offline.
        NetRequestGameStart.Request(1, res => started = res == null);
        RunUntil(() => started);
        Assert.True(network.IsOfflineGameStart);

        bool ended = false;
        GameMain.main = new GameMain();
        NetRequestGameEnd.Request(new ReqPacketGameEnd { gid = 1, result = 1 }, 2, res => ended = res == null);
        // The end handler ran during the call itself with a null reply, and the result was stored
        // locally as OfflineLevel 1.
        Assert.True(ended);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("OfflineLevel", 0));

        LogIn();
        // The next login applies the offline result: level 2 is reached, level 1 holds 2 stars,
        // and the pending sync data is emptied.
        Assert.Equal(2, MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo);
        Assert.Equal(2, MonoSingleton<PlayerDataManager>.Instance.GetLevelStarPoint(1));
        Assert.Equal("", network.GetOfflineSyncData());
    }

    [Fact]
    public void AFailedRequestHandsNullToItsHandler()
    {
        bool answered = false;
        // The reply starts as a non-null object, so Assert.Null proves the handler really received
        // null.
        ResPacketVersionCheck reply = new ResPacketVersionCheck();
        NetRequestVersionCheck.Request(res => { reply = res; answered = true; });
        RunUntil(() => answered);
        Assert.Null(reply);
    }

    [Fact]
    public void TheTitleRetriesFromTheConnectionLostPopup()
    {
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Title);
        var popups = MonoSingleton<PopupManager>.Instance;
        RunUntil(() => popups.CurrentPopupType == PopupType.PopupConnectionLost);

        StartServer();
        ((PopupCombination)popups.CurrentPopup).OnEventOK();
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby);
        Assert.Equal(PopupType.PopupNone, popups.CurrentPopupType);
    }

    [Fact]
    public void ARequestWithoutTheSessionKeyIsRefused()
    {
        StartServer();
        bool answered = false;
        ResPacketUsersInfo reply = null;
        NetRequestUsersInfo.Request(new ReqPacketUsersInfo(), res => { reply = res; answered = true; });
        RunUntil(() => answered);
        Assert.Equal(1, reply.crypt_fail);
        // The server marks the reply with crypt_fail 1, and applying it to the player data is
        // refused.
        Assert.False(MonoSingleton<PlayerDataManager>.Instance.SetUserInfo(reply));
    }
}
