/*
 * Drives the league. The player reaches its start level, and the lobby then opens the ranking,
 * tutorial and start popups, which OpenTheRanking closes before pressing the ranking button. The
 * tests check the order by cookies, the name on the player's own row and the reward of a closed
 * week.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeagueTests : GameTest
{
    /// <summary>The player reaches the league's start level and the lobby shows again.</summary>
    static void ReachTheLeague()
    {
        // Waits until the connection is verified, then changes the level and reloads the lobby.
        RunUntil(() => MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified);
        Player.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.leagueStartLevel;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(SceneGretelsTree.TutorialKey, true);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(1f);
    }

    /// <summary>In the league, past its first popups, the lobby's ranking button opens the ranking (the player fifth).</summary>
    static PopupLeagueRanking OpenTheRanking()
    {
        ReachTheLeague();
        // The three popups of the first league lobby have to open before they are closed.
        RunUntil(() => Popups.Popups.Count() == 3);
        Popups.CloseAllPopup(false);
        MonoSingleton<LobbyManager>.Instance.OnPressLeagueRanking();
        // With no cookies the player ranks fifth.
        RunUntil(() => Player.leagueRank == 5);
        return (PopupLeagueRanking)Popups.CurrentPopup;
    }

    [Fact]
    public void TheFirstLobbyInTheLeagueOpensRankingTutorialAndStartInOrder()
    {
        LogIn();
        ReachTheLeague();
        RunUntil(() => Popups.Popups.Count() == 3);
        // The stack is listed from the bottom up, so the ranking is under the tutorial and the
        // start popup is on top.
        Assert.Equal(new[] { PopupType.PopupLeagueRanking, PopupType.PopupLeagueTutorial, PopupType.PopupLeagueStart }, Popups.Popups.Select(p => p.popupType));
    }

    [Fact]
    public void TheRankingOrdersThePlayersByCookiesWithThePlayersOwnRow()
    {
        LogIn();
        Assert.Equal("Me", OpenTheRanking().MyBottomRankingInfo.TextName.text);

        Player.RewardServerItem(ServerItemIndex.Cookie, 20, AppEventManager.ItemEarnedBy.League);
        Popups.CloseAllPopup(false);
        MonoSingleton<LobbyManager>.Instance.OnPressLeagueRanking();
        // 20 cookies move the player from fifth to second.
        RunUntil(() => Player.leagueRank == 2);
        Assert.Equal(20, Player.Cookie);
    }

    [Fact]
    public void ASignedInPlayersOwnRowIsMarkedSignedIn()
    {
        SignInWithAFriend();
        Assert.Equal("Me!", OpenTheRanking().MyBottomRankingInfo.TextName.text);
    }

    [Fact]
    public void AClosedWeeksResultGrantsItsRewardOnce()
    {
        // A two-second week lets the week close during the test.
        LogIn(data => data["league"]["week_seconds"] = 2);
        ReachTheLeague();
        Player.RewardServerItem(ServerItemIndex.Cookie, 40, AppEventManager.ItemEarnedBy.League);
        ResPacketLeagueInfo info = null;
        NetRequestLeagueInfo.Request(res => info = res);
        RunUntil(() => info != null);
        Assert.Equal(40, info.m_LEAGUE_INFO.league.info.cookie);
        // Sleeps just past the two-second week, so the next lobby sees the week as closed.
        System.Threading.Thread.Sleep(2100);

        Popups.CloseAllPopup(false);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        // The closed week with 40 cookies brings the coins to 600 and moves the player to league
        // 2.
        RunUntil(() => Player.Coin == 600);
        Assert.Contains(PopupType.PopupRewardLeague, Popups.Popups.Select(p => p.popupType));
        Assert.Equal(2, Player.CurrentLeague);

        Popups.CloseAllPopup(false);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(1f);
        // A second lobby grants nothing more: the coins stay at 600 and no reward popup opens.
        Assert.Equal(600, Player.Coin);
        Assert.DoesNotContain(PopupType.PopupRewardLeague, Popups.Popups.Select(p => p.popupType));
    }
}
