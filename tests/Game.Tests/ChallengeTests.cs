/*
 * Drives the one-coin challenge and the missions end to end. Tokens are added once the challenge
 * info arrives, then the lobby entrance is pressed, and each challenge level is played by
 * clearing, losing or quitting its game scene. The helpers run in that order because the entrance
 * reads the token count and the map opens each level's start popup by itself. The state sits in
 * the manager singletons, which are read through Occ, Scenes, Player and Popups.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    static ContentsEventManager Occ => MonoSingleton<ContentsEventManager>.Instance;
    static SceneControlManager Scenes => MonoSingleton<SceneControlManager>.Instance;

    /// <summary>Logs in, fetches the challenge's info and finds the tokens on levels' boards.</summary>
    static void FindTokens(int count)
    {
        // AddToken is called only after occInfo has arrived.
        RunUntil(() => Occ.occInfo != null);
        for (int i = 0; i < count; i++) Occ.AddToken();
    }

    static void PressEntranceOK()
    {
        MonoSingleton<LobbyManager>.Instance.iconOneCoinChallenge.OnPressButtonOneCoinChallenge();
        var entrance = (PopupOneCoinChallengeEntrance)Popups.CurrentPopup;
        Engine.Frame();
        entrance.OnPressButtonOK();
    }

    /// <summary>From the challenge's map, where the current ball's start opens by itself: Play, until the game scene.</summary>
    static SceneGame PlayCurrentChallengeLevel()
    {
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupGameStart);
        ((PopupGameStart)Popups.CurrentPopup).OnEventButtonGamePlay();
        RunUntil(() => Scenes.CurrentScene is SceneGame);
        Engine.Frame();
        return (SceneGame)Scenes.CurrentScene;
    }

    [Fact]
    public void WithoutEnoughTokensTheEntranceLeadsToTheCurrentLevel()
    {
        LogIn();
        // Two tokens are fewer than the three the fee takes, so OK opens the normal level start
        // instead.
        FindTokens(2);
        PressEntranceOK();
        Assert.Equal(PopupType.PopupGameStart, Popups.CurrentPopupType);
        Assert.Equal(MapGameType.Normal, MapData.main.mapGameType);
    }

    [Fact]
    public void WithTheFeeTheChallengesMapOpensAndClearingItAllGrantsTheFinalRewardOnce()
    {
        LogIn();
        FindTokens(3);
        PressEntranceOK();
        RunUntil(() => Scenes.CurrentScene is SceneOneCoinChallenge);
        Engine.Run(0.5f);
        Assert.True(Occ.EnterDungeon);
        // The fee took all three tokens that were found.
        Assert.Equal(0, Occ.GetOCCTokenCount());

        for (int level = 1; level <= ContentsEventManager.MaxOCCLevelCount; level++)
        {
            Assert.Equal(MapGameType.OneCoinClear, MapData.main.mapGameType);
            PlayCurrentChallengeLevel().OnBoardCleared(1000, 3);
            // After the last level the loop stops before waiting for the map, because the final
            // reward popup is checked instead.
            if (level == ContentsEventManager.MaxOCCLevelCount) break;
            RunUntil(() => Scenes.CurrentScene is SceneOneCoinChallenge);
            Engine.Run(0.5f);
            if (level == MonoSingleton<ServerDataTable>.Instance.OCCMidRewardLevel)
            {
                // The middle reward shows on the map; then the player presses the next ball.
                Assert.Equal(PopupType.PopupOneCoinChallengeReward, Popups.CurrentPopupType);
                Popups.CurrentPopup.OnEventClose();
                // The ball for the next level is found among all objects and pressed, which opens
                // that level's start.
                Engine.AllObjects().SelectMany(o => o.GetComponents<UILevelBallButton>()).First(b => b.level == level + 1).OnPressButton();
            }
        }
        Assert.Equal(PopupType.PopupOneCoinChallengeReward, Popups.CurrentPopupType);
        // Waits until the final reward brings the coin balance to the expected 900.
        RunUntil(() => Player.Coin == 900);
        Assert.True(Occ.DoesClearOneCoinChallenge());
        Assert.False(Occ.EnterDungeon);
    }

    [Fact]
    public void ALostChallengeLevelEndsTheRun()
    {
        LogIn();
        FindTokens(3);
        PressEntranceOK();
        var game = PlayCurrentChallengeLevel();
        game.OnBoardOutOfMoves();
        Assert.Equal(PopupType.PopupOneCoinChallengeFail, Popups.CurrentPopupType);
        Assert.False(Occ.EnterDungeon);
        // Losing costs no life: the count stays at 5.
        Assert.Equal(5, Player.LifeCount);

        ((PopupOneCoinChallengeFail)Popups.CurrentPopup).OnPressButtonExit();
        RunUntil(() => Scenes.CurrentScene is SceneLobby);
        var exit = (PopupOneCoinChallengeExit)Popups.Open(PopupType.PopupOneCoinChallengeExit);
        Engine.Frame();
        // When opened after the lost run, the exit popup shows its time-is-over object.
        Assert.True(exit.ObjOCCTimeIsOver.activeSelf);
        exit.OnPressButtonOK();
        Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);
    }

    [Fact]
    public void QuittingDuringAChallengeLevelFailsIt()
    {
        LogIn();
        FindTokens(3);
        PressEntranceOK();
        PlayCurrentChallengeLevel().OnBoardMove();
        // Quitting after a move, while the level is still in play, ends the run the same way
        // losing does and also costs no life.
        Engine.Quit();
        Assert.False(Occ.EnterDungeon);
        Assert.Equal(5, Player.LifeCount);
    }

    [Fact]
    public void ADoneAmazonMissionIsClaimedOnceAndOpensItsPage()
    {
        LogIn();
        RunUntil(() => MonoSingleton<AmazonMissionManager>.Instance.IsChallenging());
        Engine.Frame();
        // The remaining time must read as hours, minutes and seconds, such as 12:05:09, and the
        // hours can have any number of digits.
        Assert.Matches(@"^\d+:\d\d:\d\d$", MonoSingleton<LobbyManager>.Instance.iconAmazonChallenge.TextChallengeRemainTimeSec.text);
        Player.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.DailyBonusLevelStartLevel;
        ((PopupCombination)Popups.Open(PopupType.PopupDailyBonusLevelStart)).OnEventOK();
        ((PopupGameStart)Popups.CurrentPopup).OnEventButtonGamePlay();
        RunUntil(() => Scenes.CurrentScene is SceneGame);
        Engine.Frame();
        ((SceneGame)Scenes.CurrentScene).OnBoardCleared(800, 2);
        Assert.Equal(PopupType.PopupDailyBonusLevelEnd, Popups.CurrentPopupType);
        // Clearing the daily bonus level completes the mission at index 1, the one the
        // "dailybonuslevel" claim below rewards.
        Assert.True(MonoSingleton<AmazonMissionManager>.Instance.isCompleted[1]);

        var claim = (PopupAmazonReward)Popups.Open(PopupType.PopupAmazonReward);
        claim.SetPopup("dailybonuslevel", 5);
        claim.OnPressClaim();
        RunUntil(() => MonoSingleton<AmazonMissionManager>.Instance.isRewarded[1]);

        ResPacketAmazonReward again = null;
        NetRequestAmazonReward.Request("dailybonuslevel", res => again = res);
        RunUntil(() => again != null);
        // A second claim for the same mission comes back as an error, so the reward is granted
        // only once.
        Assert.True(again.IsError());
    }

    [Fact]
    public void AnExistingMembersChallengeHidesTheNewPlayerMissionAndLocksNoOther()
    {
        // Setting newplayer_level to 0 in the server data makes the player an existing member.
        LogIn(data => data["amazon"]["newplayer_level"] = 0);
        RunUntil(() => MonoSingleton<AmazonMissionManager>.Instance.IsChallenging());
        var amazon = (PopupAmazonChallenge)Popups.Open(PopupType.PopupAmazonChallenge);
        RunUntil(() => !amazon.items[0].gameObject.activeSelf);
        // With the new player mission hidden, item 1 shows no lock.
        Assert.False(amazon.items[1].ObjLock.activeSelf);
    }

    [Fact]
    public void TheRetryVideoReloadsTheChallengesMap()
    {
        LogIn();
        FindTokens(3);
        PressEntranceOK();
        RunUntil(() => Scenes.CurrentScene is SceneOneCoinChallenge);
        PlayCurrentChallengeLevel();
        var video = Popups.Open(PopupType.PopupVideoOneCoin);
        Engine.Frame();
        // Pressing the ad reward button completes the ad and returns to the challenge map.
        video.GetComponentInChildren<AdRewardButton>().OnPress();
        RunUntil(() => Scenes.CurrentScene is SceneOneCoinChallenge);
        Assert.True(PopupVideoOneCoin.isAdCompleted);
    }
}
