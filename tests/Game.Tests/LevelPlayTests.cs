/*
 * Drives the level loop end to end from the lobby. A test logs in, opens a level through its start
 * popup, and reports moves, clears, losses and booster use to the game scene. It then checks what
 * the player keeps afterwards: lives, stars, coins and unlocked balls. StartCurrentLevel and
 * Restart are the shared steps. Restart resets the engine but keeps the server, so whatever
 * survives it was stored on the server. Every count assumes the fresh profile that login yields,
 * with 500 coins and 5 lives.
 */
using UnityEngine;
using Xunit;

public class LevelPlayTests : GameTest
{
    static SceneControlManager Scenes => MonoSingleton<SceneControlManager>.Instance;

    /// <summary>From the lobby: the current ball, then Play, until the game scene is shown.</summary>
    static SceneGame StartCurrentLevel()
    {
        MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
        // The cast holds only because pressing the current ball opened the start popup; the frame
        // after it lets the popup set itself up before Play is pressed.
        var popup = (PopupGameStart)MonoSingleton<PopupManager>.Instance.CurrentPopup;
        Engine.Frame();
        popup.OnEventButtonGamePlay();
        // The scene change spans several frames, so the helper polls for the game scene and then
        // runs one more frame before the test calls the board handlers.
        RunUntil(() => Scenes.CurrentScene is SceneGame);
        Engine.Frame();
        return (SceneGame)Scenes.CurrentScene;
    }

    /// <summary>A new start of the player against the same server.</summary>
    static void Restart()
    {
        // Only client state is reset, so loading the title logs in again against the same server,
        // and reaching the lobby means login and sync have finished.
        Engine.Reset();
        Scenes.LoadScene(SceneType.Title);
        RunUntil(() => Scenes.CurrentSceneType == SceneType.Lobby);
        Engine.Run(0.5f);
    }

    [Fact]
    public void TheBallsShowTheLevelsAndALockedBallOpensNothing()
    {
        LogIn();
        Engine.Run(0.5f);
        var lobby = MonoSingleton<LobbyManager>.Instance;
        Assert.Equal("1", lobby.levelBalls[0].TextLevel.text);
        Assert.False(lobby.levelBalls[0].isLock);
        Assert.Equal("2", lobby.levelBalls[1].TextLevel.text);
        Assert.True(lobby.levelBalls[1].ObjLock.activeSelf);

        lobby.levelBalls[1].OnPressButton();
        Assert.Equal(PopupType.PopupNone, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
    }

    [Fact]
    public void AClearedLevelIsKeptAndTheLobbyOpensTheNextBall()
    {
        LogIn();
        var game = StartCurrentLevel();
        Assert.Equal(SceneGame.LevelMoveCount, GameMain.main.MoveCount);
        game.OnBoardMove();
        game.OnBoardCleared(1500, 3);
        Assert.Equal(PopupType.PopupGameMessageClear, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
        // The clear effect flag must also drop, so the checks on the lobby balls see the state
        // left after the clear effect.
        RunUntil(() => Scenes.CurrentScene is SceneLobby && !LobbyManager.WaitStageClearLobbyEffect);

        Assert.Equal(2, Player.CurrentLevelNo);
        Assert.Equal(2, Player.myInfo.gid);
        // A clear keeps the 3 stars for level 1 and costs no life, so lives stay at 5.
        Assert.Equal(3, Player.GetLevelStarPoint(1));
        Assert.Equal(5, Player.LifeCount);
        Engine.Frame();
        Assert.False(MonoSingleton<LobbyManager>.Instance.levelBalls[1].isLock);
        // The first ball is level 1 and now shows its 3 stars.
        Assert.Equal("3", MonoSingleton<LobbyManager>.Instance.levelBalls[0].TextStar.text);
    }

    [Fact]
    public void ALostLevelCostsALifeAndARetryOpensItsStartAgain()
    {
        LogIn();
        var game = StartCurrentLevel();
        game.OnBoardOutOfMoves();
        var gameOver = (PopupGameOver)MonoSingleton<PopupManager>.Instance.CurrentPopup;

        gameOver.OnPressRetry();
        // Running out of moves and then retrying leaves 4 of the 5 lives, and the start popup
        // opens again for the same level.
        Assert.Equal(4, Player.LifeCount);
        Assert.Equal(PopupType.PopupGameStart, MonoSingleton<PopupManager>.Instance.CurrentPopupType);

        MonoSingleton<PopupManager>.Instance.CurrentPopup.OnEventClose();
        RunUntil(() => Scenes.CurrentScene is SceneLobby);
        // Closing the start popup leads back to the lobby with the level number still at 1, not
        // advanced.
        Assert.Equal(1, Player.CurrentLevelNo);
    }

    [Fact]
    public void ABoosterInStockIsUsedFreeAndOtherwiseBoughtWithCoins()
    {
        LogIn();
        Player.IncreaseBoosterData(Booster.BoosterType.Hammer, 1, AppEventManager.ItemEarnedBy.Level_Clear_Reward);
        var game = StartCurrentLevel();

        game.OnBoardUseBooster(Booster.BoosterType.Hammer);
        // The first use spends the one stocked hammer and no coins.
        Assert.Equal(0, (int)Player.BoosterCount[(int)Booster.BoosterType.Hammer]);
        Assert.Equal(500, Player.Coin);

        game.OnBoardUseBooster(Booster.BoosterType.Hammer);
        // The second use has no hammer in stock, so it is bought: 500 coins down to 410, a price
        // of 90.
        RunUntil(() => Player.Coin == 410);
        // Free and bought uses both count in the game's used tally, hence 2.
        Assert.Equal(2, GameMain.main.UsedBoosterCount[(int)Booster.BoosterType.Hammer]);
    }

    [Fact]
    public void WithoutALifePlayOpensTheHeartShop()
    {
        LogIn();
        while (Player.LifeCount > 0) Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
        ((PopupGameStart)MonoSingleton<PopupManager>.Instance.CurrentPopup).OnEventButtonGamePlay();
        Assert.Equal(PopupType.PopupShopLife, MonoSingleton<PopupManager>.Instance.CurrentPopupType);
    }

    [Fact]
    public void ALevelLeftByACrashAfterAMoveCostsALifeAtTheNextStart()
    {
        LogIn();
        var game = StartCurrentLevel();
        game.OnBoardMove();

        Restart();
        // The level was begun with one move and never ended, so the next start charges it: 5 lives
        // down to 4.
        Assert.Equal(4, Player.LifeCount);
    }

    [Fact]
    public void QuittingDuringALevelCostsOneLifeOnce()
    {
        LogIn();
        StartCurrentLevel().OnBoardMove();
        Engine.Quit();

        Restart();
        // The count is 4, not 3, so the quit and the restart after it together charge the
        // abandoned level only once.
        Assert.Equal(4, Player.LifeCount);
    }
}
