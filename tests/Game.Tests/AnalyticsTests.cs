/*
 * Checks analytics against the test server and the console: an event counter that is read back,
 * server options that put a new player into test groups, the coin-earned log line, and the event
 * time requests. The log checks search the text that ConsoleDuring returns while an action runs.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class AnalyticsTests : GameTest
{
    [Fact]
    public void AnEventCounterSetOnTheServerIsReadBack()
    {
        LogIn();

        NetRequestAppEventManager.SendAppEventSet(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open);
        RunUntil(() => NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Introduce_Pupup_Open) == 1);
    }

    [Fact]
    public void WithTheServersUXTestOnANewPlayersLobbyIconsTakeTheTestGroupsPath()
    {
        // Set before LogIn, so the login is a new player's.
        firstPlayer = true;
        LogIn(data =>
        {
            data["options"]["EnableLobbyIconUXTest"] = 1;
            data["options"]["EnableABTestBlockImage"] = 1;
        });
        UnityEngine.Engine.Run(0.5f);
        Assert.False(MonoSingleton<LobbyManager>.Instance.iconLife.UIEffect.activeSelf);

        // The block image test's group is kept for the next start.
        UnityEngine.Engine.Reset();
        var restarted = MonoSingleton<PlayerDataManager>.Instance;
        UnityEngine.Engine.Frame();
        Assert.True(restarted.IsDoingABTestBlockImageV5);
    }

    [Fact]
    public void ACoinRewardLogsTheBalancesBeforeAndAfterIt()
    {
        var player = MonoSingleton<PlayerDataManager>.Instance;
        player.SetCoin(150);
        // The balance is 150 when the 50-coin reward runs, and the line must show 100 before it:
        // 150 - 50.
        string log = ConsoleDuring(() => player.RewardServerItem(ServerItemIndex.Coin, 50, AppEventManager.ItemEarnedBy.Rating_Reward, 12), "COIN_EARNED_M");
        string line = Array.Find(log.Split('\n'), l => l.Contains("COIN_EARNED_M"));
        Assert.NotNull(line);
        Assert.Contains("COIN_EARNED_M 50 {", line);
        Assert.Contains("PLAYER_COIN_BALANCE_BEFORE_EVENT=100", line);
        Assert.Contains("PLAYER_COIN_BALANCE_AFTER_EVENT=150", line);
        // Rating_Reward is logged with a space in place of its underscore, and the last argument,
        // 12, is logged as the level.
        Assert.Contains("EARNED_BY=Rating Reward", line);
        Assert.Contains("LEVEL_NUMBER=12", line);
    }

    [Fact]
    public void TheEventTimeLogsReachTheServer()
    {
        LogIn();
        var parameters = new Dictionary<string, object> { { "EVENT_NAME", "Christmas" }, { "SECONDS", 42 } };
        // The parameters appear as JSON with the number unquoted, and the session line is checked
        // only up to the event name.
        Assert.Contains("time spent in an event: {\"EVENT_NAME\":\"Christmas\",\"SECONDS\":42}", ConsoleDuring(() => NetRequestEventTimeSpent.Request(parameters), "time spent"));
        Assert.Contains("event session time: {\"EVENT_NAME\":\"Christmas\"", ConsoleDuring(() => NetRequestEventSessionTime.Request(parameters), "session time"));
    }
}
