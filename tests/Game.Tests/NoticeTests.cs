/*
 * Checks the notices and one-time popups around the title and the lobby: a forced update set by a
 * server flag, the rating prompt and its reward, the GDPR notice chosen by culture, the story
 * intro and the COPPA answer. It also checks the map tool's save and the debug revision log.
 * StartServer and LogIn take a callback that edits the server's data before the client reads it,
 * which switches each case on.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class NoticeTests : GameTest
{
    [Fact]
    public void AForcedUpdateStopsTheTitleAtTheUpdatePopup()
    {
        StartServer(data => data["force_update"] = "Y");
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Title);
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupUpdateNews);
        // Two more seconds of running show that the title stays where it is and does not move on
        // to the lobby.
        Engine.Run(2f);
        Assert.Equal(SceneType.Title, MonoSingleton<SceneControlManager>.Instance.CurrentSceneType);
    }

    [Fact]
    public void WithTheServersPackageCheckOnTheLobbyOpensTheForcedUpdate()
    {
        LogIn(data => data["options"]["CheckAndroidBundleName"] = 1);
        Assert.Equal(PopupType.PopupUpdateForce, Popups.CurrentPopupType);
    }

    [Fact]
    public void TheRatingPromptAtItsLevelGrantsTheRatingCoinsOnce()
    {
        LogIn();
        Engine.Run(0.5f);
        // Level 10 is set before the lobby reloads, and the rating popup then appears on its own.
        Player.CurrentLevelNo = 10;
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRating);

        ((PopupRating)Popups.CurrentPopup).OnEventNegative();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRatingReward);
        // Even the negative answer leads to the reward popup, and the coins rise from 500 to 550.
        Assert.Equal(550, Player.Coin);

        ResPacketRatingReward again = null;
        NetRequestControl.RequestRatingReward(res => again = res);
        RunUntil(() => again != null);
        // A second claim of the rating reward is answered with "fail".
        Assert.Equal("fail", again.m_RATE_REWARD_FREE_COIN.result);

        Popups.CloseAllPopup(false);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(1f);
        // After all popups close and the lobby reloads, no popup opens, so the prompt does not
        // come back.
        Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);
    }

    [Fact]
    public void TheGdprNoticeShowsInTheFirstLobbyInTheUnionUntilAgreed()
    {
        // The culture is saved here and restored in the finally block, so the German culture never
        // leaks into later tests.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // A German culture places the player in the union, and firstPlayer makes this the
            // first lobby.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            firstPlayer = true;
            LogIn();
            RunUntil(() => Popups.Popups.Any(p => p.popupType == PopupType.PopupNoticeGDPR));
            ((PopupCombination)Popups.Popups.First(p => p.popupType == PopupType.PopupNoticeGDPR)).OnEventOK();
            // Agreement is recorded, and after half a second the notice must be gone from the open
            // popups.
            MonoSingleton<Dorteria.GDPR.PopupDorteriaGDPR>.Instance.CheckGDPR(true, "google", GlobalSetting.ConfigData.AppVersion);
            Engine.Run(0.5f);
            Assert.DoesNotContain(PopupType.PopupNoticeGDPR, Popups.Popups.Select(p => p.popupType));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void AMapSavedByTheSignedInMapToolIsHeldByTheServer()
    {
        StartServer();
        var tool = new GameObject("SceneMapTool").AddComponent<SceneMapTool>();
        Engine.Frame();
        tool.OnPressFacebookLogin();
        RunUntil(() => tool.ObjProfileGroup.activeSelf);
        Assert.True(dorteria.sr.maptool.MapToolManager.Instance.topMenu.ButtonSave.interactable);

        ResPacketSaveMapData saved = null;
        // An empty level serialised to JSON is sent as the map data, and the server answers with a
        // map id built from episode 2.
        string map = JsonUtility.ToJson(new LevelBallJSON());
        NetRequestSaveMapData.Request(new ReqPacketSaveMapData { episode = 2, map_data = map }, res => saved = res);
        RunUntil(() => saved != null);
        Assert.Equal("map-a-2", saved.mid);
    }

    [Fact]
    public void TheDebugRevisionLogShowsTheBuildsRevisionAndLog()
    {
        var log = (PopupDebugRevisionLog)Popups.Open(PopupType.PopupDebugRevisionLog);
        Engine.Frame();
        Assert.StartsWith("Current Version : 1\nr1 ", log.TextDesc.text);
    }

    [Fact]
    public void TheStoryIntroTellsItsPagesThenLetsTheLobbyGoOn()
    {
        LogIn();
        Engine.Run(0.5f);
        // The flag is set by hand so the test can see that finishing the story clears it.
        LobbyManager.WaitStageClearLobbyEffect = true;
        var story = (PopupStoryTellingMessage)Popups.Open(PopupType.PopupStoryTellingMessage);
        Engine.Run(2f);
        Assert.Equal("UI_StoryTelling_0", story.TextLeftDesc.text + story.TextRightDesc.text);
        // The loop taps up to ten times, one second apart, and stops once the story is no longer
        // the current popup, so it cannot hang.
        for (int tap = 0; tap < 10 && Popups.CurrentPopup == story; tap++)
        {
            Engine.Run(1f);
            story.OnEventClose();
        }
        Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);
        Assert.False(LobbyManager.WaitStageClearLobbyEffect);
    }

    [Fact]
    public void TheCoppaAnswerIsKeptOnTheServer()
    {
        LogIn();
        ((PopupCoppa)Popups.Open(PopupType.PopupCoppa)).OnClickYes();
        // The local status is reset to 0 and then refreshed from the server, which shows the yes
        // answer was stored as 2.
        Player.userExtraInfo.coppa_status = 0;
        Player.RefreshServerPlayerInfoData();
        RunUntil(() => Player.userExtraInfo.coppa_status == 2);
        Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);
    }
}
