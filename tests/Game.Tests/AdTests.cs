/*
 * Checks the game's ad flows end to end: rewarded videos for coins, lives, help, packages, step
 * spins and the alien message, and also interstitials after a level and the banner. Each test logs
 * in, sometimes first editing the login data through a callback to set a cap, a start level or a
 * start step. It then presses an AdRewardButton or a lobby control directly and moves time on with
 * Engine.Frame, Engine.Run or RunUntil. Results are read from the player's values, from
 * ViewD1Count in AdNetworkManager's per-kind server option data, from the Advertisement counters
 * or from a direct server request.
 */
using System;
using AdNetwork;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// Opens the popup, runs one frame before searching it, and returns the first AdRewardButton
    /// under it, which the tests press without any input.
    /// </summary>
    static AdRewardButton OpenVideo(PopupType type)
    {
        var popup = Popups.Open(type);
        Engine.Frame();
        return popup.GetComponentInChildren<AdRewardButton>();
    }

    [Fact]
    public void TheCoinVideoGivesTheServersReward()
    {
        LogIn();
        OpenVideo(PopupType.PopupVideoCoin).OnPress();
        // Waits for 550 coins; the Coin kind must then show one view for the day.
        RunUntil(() => Player.Coin == 550);
        Assert.Equal(1, MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Coin].ViewD1Count);
    }

    [Fact]
    public void AKindsDailyCapHidesItsButtonAndTheServerRefusesMore()
    {
        // Caps Life videos at one a day. After two lost lives the first press must leave 4 lives,
        // and the second press must hide the button and add nothing.
        LogIn(data => data["ads"]["Life"]["max"] = 1);
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        var button = OpenVideo(PopupType.PopupVideoLife);
        button.OnPress();
        Assert.Equal(4, Player.LifeCount);
        button.OnPress();
        Assert.False(button.gameObject.activeSelf);
        Assert.Equal(4, Player.LifeCount);

        // Asks the server directly whether another Life video is allowed; its raw reply must
        // contain "fail".
        ResPacketBase check = null;
        MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketBase>.MakeForm("m_json_ad_check.php", new ReqPacketAdCheck { kind = "Life" }, res => check = res));
        RunUntil(() => check != null);
        Assert.Contains("fail", check.originalJson);
    }

    [Fact]
    public void TheStepSpinsAdButtonEarnsTheServersSpin()
    {
        LogIn(data => data["options"]["adSpinStartStep"] = 1);
        Engine.Run(0.5f);
        MonoSingleton<LobbyManager>.Instance.iconStepSpin.OnPressButtonStepSpinReward();
        var popup = (PopupStepSpinReward)Popups.CurrentPopup;
        Engine.Frame();
        Assert.True(popup.prevSpinAdsObj.activeSelf);
        // Before the ad is watched, a step-1 spin request must fail. After the ad, the spin button
        // shows, and spinning must reach the reward popup with stepSpinCount % 100 equal to 2.
        ResPacketStepSpin unearned = null;
        NetRequestStepSpin.Request(1, res => unearned = res);
        RunUntil(() => unearned != null);
        Assert.True(unearned.IsError());

        popup.prevSpinAdsObj.GetComponent<AdRewardButton>().OnPress();
        Engine.Frame();
        Assert.True(popup.prevSpinButtonObj.activeSelf);
        popup.OnPressSpin();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);
        Assert.Equal(2, Player.stepSpinCount % 100);
    }

    [Fact]
    public void TheAliensAdButtonEndsItsWaitOnce()
    {
        LogIn();
        // The alien row is the message whose TextAlienSpeech is not empty; one press must show its
        // Yes button, set viralTimeAdsShown and hide the ad button.
        MonoSingleton<FacebookManager>.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.Message_Center);
        RunUntil(() => MonoSingleton<FacebookManager>.Instance.IsLogin);
        UILobbyPanelMessage.showMessageViral = true;
        var menu = MonoSingleton<LobbyManager>.Instance.lobbyRightSubMenu;
        menu.Open(false);
        RunUntil(() => Player.isViralMessageOn);
        Engine.Frame();
        var alien = Array.Find(menu.panelMessage.content.GetComponentsInChildren<ItemsLobbyMessage>(), r => r.TextAlienSpeech.text != "");
        Assert.True(alien.adViralRewardButton.gameObject.activeSelf);
        alien.adViralRewardButton.OnPress();
        Engine.Frame();
        Assert.True(alien.ObjButtonViralYes.activeSelf);
        Assert.True(AdServerOptionData.viralTimeAdsShown);
        Assert.False(alien.adViralRewardButton.gameObject.activeSelf);
    }

    /// <summary>A level played from the lobby and lost; the lobby shows again.</summary>
    static void PlayALevel()
    {
        // The cast throws if the game-start popup is not on top; after the game scene loads, one
        // more second of frames runs.
        MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
        ((PopupGameStart)Popups.CurrentPopup).OnEventButtonGamePlay();
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game);
        Engine.Run(1f);
    }

    [Fact]
    public void AnInterstitialFollowsALevelForANonPayerOnly()
    {
        // Start level 1 and a zero wait let the first return to the lobby show exactly one
        // interstitial, which then sets a new wait.
        LogIn(data => data["options"]["InterstitialAdStartLevel"] = 1);
        Player.interstitialAdRemainTick = 0;
        int shown = Advertisement.InterstitialsShown;
        PlayALevel();
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        RunUntil(() => Advertisement.InterstitialsShown == shown + 1);
        Assert.True(Player.GetInterstitialRemainTimeSec() > 0);

        var shop = (PopupShopCoin)Popups.Open(PopupType.PopupShopCoin);
        Engine.Frame();
        // After an approved buy of pack 2 (1050 coins) and a refresh that marks a payer, a second
        // level must add no interstitial, even with the wait cleared.
        UnityEngine.Purchasing.StandInStore.ApproveNextPurchase();
        shop.OnPressBuy(2);
        RunUntil(() => Player.Coin == 1050);
        Player.RefreshServerPlayerInfoData();
        RunUntil(() => Player.IsPayUser());
        Popups.CloseAllPopup(false);
        Player.interstitialAdRemainTick = 0;
        PlayALevel();
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(1f);
        Assert.Equal(shown + 1, Advertisement.InterstitialsShown);
    }

    [Fact]
    public void TheBannerShowsInALevelAndTheLobbyHidesIt()
    {
        // The first-launch tick is set eight days back before login.
        PlayerPrefs.SetInt("FirstGameLaunchTick_2", Utils.ConvertToTimestamp(DateTime.Now.AddDays(-8)));
        LogIn();
        PlayALevel();
        Assert.True(Advertisement.IsBannerShowing);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(1f);
        Assert.False(Advertisement.IsBannerShowing);
    }

    [Fact]
    public void TheHelpVideoCountsItsWatch()
    {
        LogIn();
        OpenVideo(PopupType.PopupVideoHelp).OnPress();
        // The Help view counts on the press itself.
        Assert.Equal(1, MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Help].ViewD1Count);
    }

    [Fact]
    public void ThePackageVideoCountsItsViewWhenClosedAndEndsTheWinStreak()
    {
        LogIn();
        // The Package view counts only when the popup closes, and closing also resets the win
        // streak from 3 to 0.
        PlayerDataManager.sequenceWinCount = 3;
        OpenVideo(PopupType.PopupVideoPackage).OnPress();
        Assert.Equal(0, MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Package].ViewD1Count);
        Popups.CurrentPopup.OnEventClose();
        Assert.Equal(1, MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.Package].ViewD1Count);
        Assert.Equal(0, PlayerDataManager.sequenceWinCount);
    }
}
