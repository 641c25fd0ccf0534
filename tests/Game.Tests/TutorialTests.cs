/*
 * Xunit tests drive the tutorial blocker through a running game, step by step. Each test logs in,
 * starts or reaches a tutorial, and advances it only through Touch and ReadMessage. It then checks
 * the player's resulting state and that the tutorial is no longer playing. Every wait goes through
 * RunUntil, so steps must be called in the order the tutorial expects.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Read through the singleton on every access, so it always reaches the current UIManager's
    /// blocker.
    /// </summary>
    static TutorialBlockerEvent Tutorial => MonoSingleton<UIManager>.Instance.tutorialBlockerEvent;

    /// <summary>Runs until the tutorial stands at the step and its mask's button can be touched, then touches it.</summary>
    static void Touch(TutorialBlockerEventType step)
    {
        // Null is checked first because no step may be loaded yet. The button must be both active
        // and enabled, since a visible but disabled mask button would ignore the press.
        RunUntil(() => Tutorial.currentBlockerEventScriptData != null && Tutorial.currentBlockerEventScriptData.eventType == step
            && Tutorial.MaskBlockerButton.gameObject.activeInHierarchy && Tutorial.MaskBlockerButton.GetComponent<UnityEngine.UI.Button>().enabled);
        Tutorial.OnPressMaskedButton();
    }

    /// <summary>Runs until the tutorial's message shows, then closes it.</summary>
    static string ReadMessage()
    {
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupTutorialBlockerMessage);
        // The cast relies on the popup type check just above.
        var message = (PopupTutorial)Popups.CurrentPopup;
        string text = message.TextDesc.text;
        // The text is captured before closing the popup.
        message.OnEventClose();
        return text;
    }

    [Fact]
    public void ANewPlayersFirstLobbyWalksTheFirstGameTutorialToTheLevelsStartAndIgnoresASecondStart()
    {
        // Set before LogIn so the login runs as a first-time player.
        firstPlayer = true;
        LogIn();
        Assert.Equal("Welcome! Tap the glowing level to play your first level.", ReadMessage());
        // The first-game tutorial is already running, so the assertion checks that this request
        // does not replace it.
        Tutorial.StartBlockerEvent(TutorialBlockerType.StepSpin);
        Assert.Equal(TutorialBlockerType.GameFirstStart, Tutorial.currentBlockerType);

        Touch(TutorialBlockerEventType.WaitFirstGameStart1);
        Assert.Equal(PopupType.PopupGameStart, Popups.CurrentPopupType);
        // The first touch opened the game-start popup; this second touch leaves for the game
        // scene.
        Touch(TutorialBlockerEventType.WaitFirstGameStart2);
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneGame);
        Assert.False(Tutorial.IsTutorialPlaying);
    }

    [Fact]
    public void TheStepSpinTutorialEndsWithTheFirstSpinAndDoesNotStartAgain()
    {
        LogIn();
        // Lets the lobby run for 0.5 before the step-spin icon is pressed.
        Engine.Run(0.5f);
        MonoSingleton<LobbyManager>.Instance.iconStepSpin.OnPressButtonStepSpinReward();
        ReadMessage();
        Touch(TutorialBlockerEventType.WaitStepSpinButton);
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);
        Assert.False(Tutorial.IsTutorialPlaying);

        Popups.CloseAllPopup(false);
        // The popups are closed first so this second press starts fresh, and the tutorial must not
        // restart.
        MonoSingleton<LobbyManager>.Instance.iconStepSpin.OnPressButtonStepSpinReward();
        Engine.Run(0.5f);
        Assert.False(Tutorial.IsTutorialPlaying);
    }

    static void OpenTheHeartShopWithoutLives()
    {
        while (Player.LifeCount > 0) Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        MonoSingleton<UIManager>.Instance.OnPopupShopLife();
    }

    [Fact]
    public void TheHeartShopsTutorialGivesTheFreeRefill()
    {
        LogIn();
        OpenTheHeartShopWithoutLives();
        Touch(TutorialBlockerEventType.WaitGetLifeFree);
        RunUntil(() => Player.LifeCount == Player.MaxLifeCount);
        Assert.False(Tutorial.IsTutorialPlaying);
    }

    [Fact]
    public void WhenTheServerAnswersWithErrorsTheHeartShopsTutorialEndsAtItsTouch()
    {
        LogIn();
        // Appending a bad path makes the reachability check fail, and the wait holds until the
        // manager reports the network as unreachable.
        MonoSingleton<IRVManager>.Instance.GetComponent<InternetReachabilityVerifier>().customMethodURL += "no-such-page";
        RunUntil(() => MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable);
        OpenTheHeartShopWithoutLives();
        // The console output is captured only during the touch. The tutorial must end without the
        // start-failure message, and no life may be granted.
        string log = ConsoleDuring(() => Touch(TutorialBlockerEventType.WaitGetLifeFree), null);
        Assert.False(Tutorial.IsTutorialPlaying);
        Assert.DoesNotContain("couldn't be started", log);
        Assert.Equal(0, Player.LifeCount);
    }

    [Fact]
    public void TheGardensFirstVisitPlantsAndGrowsTheFirstTree()
    {
        LogIn();
        Engine.Run(0.5f);
        // Setting the level to the garden's open level and reloading the lobby brings up the
        // garden tutorial.
        Player.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.GretelsTreeContentsOpenLevel;
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        ReadMessage();
        Touch(TutorialBlockerEventType.WaitGoGretelsTreeInLobby);
        Touch(TutorialBlockerEventType.WaitGretelsTreeSelectTree);
        Assert.Equal(1, Player.CurrentTreeDepth);
        Touch(TutorialBlockerEventType.WaitGretelsTreePlanOrGrowButton);
        // Depth goes 1 after selecting the tree and 2 after planting or growing it.
        Assert.Equal(2, Player.CurrentTreeDepth);
        ReadMessage();
        RunUntil(() => !Tutorial.IsTutorialPlaying);
        // The default is false, so this passes only if the tutorial stored its completion flag.
        Assert.True(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(SceneGretelsTree.TutorialKey, false));
    }

    [Fact]
    public void ThePreBoosterTutorialGivesAndSelectsAFreePreBooster()
    {
        LogIn();
        Engine.Run(0.5f);
        MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
        // The count is read before the tutorial starts so the free booster shows as exactly one
        // more.
        int before = Player.BoosterCount[(int)Booster.BoosterType.PrePlusMove];
        Tutorial.StartBlockerEvent(TutorialBlockerType.PreBooster);
        Touch(TutorialBlockerEventType.WaitPreBoosterButton);
        Assert.Equal(before + 1, (int)Player.BoosterCount[(int)Booster.BoosterType.PrePlusMove]);
        ReadMessage();
        RunUntil(() => !Tutorial.IsTutorialPlaying);
    }

    [Fact]
    public void TheFreeCoinTutorialGivesTheServersFreeCoins()
    {
        LogIn();
        Engine.Run(0.5f);
        Tutorial.StartBlockerEvent(TutorialBlockerType.BuyCoin);
        ReadMessage();
        Touch(TutorialBlockerEventType.UICoinCurrency);
        Touch(TutorialBlockerEventType.WaitGetCoinFree);
        // Waits for the coin total the test expects once the free coins are granted.
        RunUntil(() => Player.Coin == 600);
        ReadMessage();
        RunUntil(() => !Tutorial.IsTutorialPlaying);
    }
}
