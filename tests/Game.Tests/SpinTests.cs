/*
 * Covers the spins and daily rewards: the step spin opened from the lobby icon, the seasonal
 * spins, the Black Friday and Christmas commands, the daily reward and daily spin, and the coin
 * spin tutorial. Each seasonal test sets its event type in the server data at login. Await sends a
 * command and runs frames until its handler fires, so commands can be chained and checked inline.
 * An error reply is how a test shows that a repeated or unaffordable claim is refused. OpenTheSpin
 * and SpinAfterTheEventEnded share the lobby's season spin entry point.
 */
using UnityEngine;
using Xunit;

public class SpinTests : GameTest
{
    [Fact]
    public void AStepSpinGivesTheServersDrawAndStartsTheNextStepsWait()
    {
        LogIn(data => data["spec"]["step_spin_reward"].Last["rid"] = 1000);
        Engine.Run(0.5f);
        // Quests are reset so the roulette quest's progress reads exactly 1 after the spin.
        MonoSingleton<QuestManager>.Instance.ResetQuest();
        MonoSingleton<LobbyManager>.Instance.iconStepSpin.OnPressButtonStepSpinReward();
        var popup = (PopupStepSpinReward)Popups.CurrentPopup;
        // The frame that opens the popup runs while console output carrying the open event tag is
        // captured.
        ConsoleDuring(Engine.Frame, "STEP_SPIN_POPUP_OPEN_M");
        popup.OnPressSpin();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);

        // After one spin, the spin count taken modulo 100 reads 2.
        Assert.Equal(2, Player.stepSpinCount % 100);
        // The next wait is about 1200 seconds, and the range allows up to 20 seconds of run time.
        Assert.InRange(Player.GetStepSpinRemainTimeSec(), 1180f, 1200f);
        Assert.Equal(1, MonoSingleton<QuestManager>.Instance.m_QuestUserData.Find(q => q.index == 1).progress);

        ResPacketStepSpin again = null;
        NetRequestStepSpin.Request(2, res => again = res);
        RunUntil(() => again != null);
        // Requesting step 2 again at once is refused, because its wait has started.
        Assert.True(again.IsError());

        // While the next spin waits, a notice forced on is reported with the press.
        Popups.CloseAllPopup(false);
        // One level above the step spin start level keeps the icon in play.
        Player.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.stepSpinStartLevel + 1;
        var icon = MonoSingleton<LobbyManager>.Instance.iconStepSpin;
        icon.SetOnNoticeAndAnimation();
        Engine.Frame();
        // The press logs a lobby button event that reports a notice count of 1.
        Assert.Contains("NOTICE_COUNT=1}", ConsoleDuring(icon.OnPressButtonStepSpinReward, "UX_LOBBY_BUTTON_CLICKED_M"));
    }

    /// <summary>Sends a command and runs frames until its reply (null for a failed request) arrives.</summary>
    static T Await<T>(System.Action<WebCommand<T>.NetReqCompleteHandler> send) where T : ResPacketBase
    {
        bool answered = false;
        T reply = null;
        // The flag is set apart from the reply, because a failed request hands over null, which
        // looks the same as no answer yet.
        send(res => { reply = res; answered = true; });
        RunUntil(() => answered);
        return reply;
    }

    static SceneLobby Lobby => (SceneLobby)MonoSingleton<SceneControlManager>.Instance.CurrentScene;

    static T OpenTheSpin<T>() where T : Popup
    {
        Lobby.OnPressCommonSeasonEventSpin();
        var spin = (T)Popups.CurrentPopup;
        Engine.Frame();
        return spin;
    }

    /// <summary>Presses the spin once the event has ended while the wheel was open: the wheel closes.</summary>
    static void SpinAfterTheEventEnded(Popup spin, System.Action press)
    {
        var info = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData().event_info;
        int end = info.end_time;
        // The end time is zeroed so the event is over when the spin is pressed. It is restored
        // afterwards so later opens still find the event.
        info.end_time = 0;
        press();
        info.end_time = end;
        Assert.NotSame(spin, Popups.CurrentPopup);
    }

    [Fact]
    public void TheSeasonalSpinIsFreeOnceThenPaidInCouponsAndRefusedWithoutThem()
    {
        LogIn(data =>
        {
            data["season_event"]["spin_info"][15]["reward_index_3"] = 1;
            data["season_event"]["spin_info"][15]["reward_amount_3"] = 30;
        });
        Engine.Run(0.5f);
        Assert.True(MonoSingleton<LobbyManager>.Instance.iconEventSpin.gameObject.activeSelf);
        var spin = OpenTheSpin<PopupCommonSeasonEventSpin>();
        // The edited reward data at index 15 shows up as the x30 text on the eighth reward item.
        Assert.Equal("x30", spin.rewardItems[7].TextRewardItemValues2[1].text);
        SpinAfterTheEventEnded(spin, spin.OnPressSpin);
        // The wheel closed before spinning, so the spin flag stays false.
        Assert.False(PopupCommonSeasonEventSpin.isSpin);

        spin = OpenTheSpin<PopupCommonSeasonEventSpin>();
        spin.OnPressSpin();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);
        // After the free spin, the coupon count is somewhere in the range 0 to 10.
        Assert.InRange(Player.Coupon, 0, 10);

        Popups.CloseAllPopup(false);
        spin = OpenTheSpin<PopupCommonSeasonEventSpin>();
        spin.OnPressSpin();
        // With too few coupons, the spin opens the event pack, and the same spin requested
        // directly is an error.
        Assert.Equal(PopupType.PopupCommonSeasonEventPack, Popups.CurrentPopupType);
        Assert.True(Await<ResPacketCommonSeasonEventSpin>(done => NetRequestCommonSeasonEventSpin.Request(2, 5, 1, done)).IsError());
    }

    [Fact]
    public void TheValentineSpinIsPaidInCoinsUntilTheFriendGaugeIsFull()
    {
        LogIn(data => data["season_event"]["event_type"] = SeasonEventData.ValentineEvent);
        var spin = OpenTheSpin<PopupValentineEventSpin>();
        SpinAfterTheEventEnded(spin, spin.OnPressSpin);
        Assert.False(PopupValentineEventSpin.isSpin);
        spin = OpenTheSpin<PopupValentineEventSpin>();
        spin.OnPressSpin();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);
        Assert.Contains(Player.Coin, new[] { 400, 450, 500 });
        Assert.True(Await<ResPacketValentineEventSpin>(done => NetRequestValentineEventSpin.Request(1, 1, done)).IsError());
    }

    [Fact]
    public void TheBlackFridaySpinTakesItsFreeCoinThenThreeCoins()
    {
        LogIn(data => data["season_event"]["event_type"] = (int)ServerTableIndex.BlackFriday);
        var free = Await<ResPacketEventSpin>(done => NetRequestEventSpin.Request("y", done)).m_EVENT_SPIN;
        // The "y" spin spends the free coin, leaving 0, and the coupons equal the reward amount.
        Assert.Equal(0, free.free_coin);
        Assert.Equal(free.spin_reward.amount, free.user_coupon);
        Assert.True(Await<ResPacketEventSpin>(done => NetRequestEventSpin.Request("y", done)).IsError());
        // A second "y" spin fails, while "n" pays 3 coins, taking 500 to 497.
        Assert.Equal(497, Await<ResPacketEventSpin>(done => NetRequestEventSpin.Request("n", done)).m_EVENT_SPIN.myinfo.coin);
    }

    [Fact]
    public void TheCouponShopShowsEachBundlesPricesAndExchangesOne()
    {
        LogIn(data =>
        {
            data["season_event"]["event_type"] = (int)ServerTableIndex.BlackFriday;
            data["season_event"]["store_info"][0]["price_coupon"] = 0;
        });
        var spin = (PopupEventSpin)Popups.Open(PopupType.PopupEventSpin);
        Engine.Frame();
        spin.OnClickEventShop();
        var shop = (PopupShopEvent)Popups.CurrentPopup;
        Engine.Frame();
        Assert.Equal("120", shop.listNonPayerGoldPriceText[4].text);
        // The fifth bundle shows a price of 120 gold and 30 coupons.
        Assert.Equal("30", shop.listNonPayerCouponPriceText[4].text);
        shop.OnPressPurchaseButton(0);
        // Bundle 0, with its coupon price set to 0, costs 30 coins, taking 500 to 470, and opens
        // the reward popup.
        RunUntil(() => Player.Coin == 470);
        Assert.Equal(PopupType.PopupRewardItems, Popups.CurrentPopupType);
    }

    [Fact]
    public void TheChristmasCommandsPayAndGrantOnTheServer()
    {
        LogIn(data => data["season_event"]["event_type"] = (int)ServerTableIndex.Christmas);
        var spin = Await<ResPacketChristmasEventSpin>(done => NetRequestChristmasEventSpin.Request(2, done)).m_EVENT_SPIN;
        // Christmas spin 2 leaves 320 coins, a cost of 180, and its reward amount is always even.
        Assert.Equal(320, spin.myinfo.coin);
        Assert.Equal(0, spin.reward_amount % 2);
        var deco = Await<ResPacketEventDecoGacha>(done => NetRequestEventDecoGacha.Request("n", 1, done)).m_EVENT_DECO_GACHA;
        // One deco draw costs 5 coupons.
        Assert.Equal(spin.user_coupon - 5, deco.user_coupon);
        Assert.True(Await<ResPacketEventOpenGiftBox>(done => NetRequestEventOpenGiftBox.Request(60, "n", done)).IsError());
        Assert.Equal(2, Await<ResPacketEventGiftBox>(done => NetRequestEventGiftBox.Request(20, done)).m_EVENT_GIFT_BOX.item_list.Length);
        Assert.Equal(3, Await<ResPacketGachaGetReward>(done => NetRequestGachaGetReward.Request(done)).m_GIFT_BOX.item_list.Length);
        // The gacha result for 30 and 20 leaves the player with 330 coins, while 31 with 0 is
        // refused.
        Assert.Equal(330, Await<ResPacketGachaResult>(done => NetRequestGachaResult.Request(30, 20, done)).m_GIFT_BOX_RESULT.myinfo.coin);
        Assert.True(Await<ResPacketGachaResult>(done => NetRequestGachaResult.Request(31, 0, done)).IsError());
    }

    [Fact]
    public void TheDailyRewardAndTheDailySpinAreClaimedOnceADay()
    {
        LogIn();
        var reward = Await<ResPacketDailyRewardClaim>(NetRequestDailyRewardClaim.Request).m_DAILY_REWARD;
        Assert.Equal(1, reward.daily_reward.days);
        // The first daily reward is day 1 and adds 30 coins, taking 500 to 530.
        Assert.Equal(530, reward.myinfo.coin);
        Player.SetDailyRewardStatus(reward.daily_reward, true);
        Assert.Equal(1, Player.localDailyRewardStatus.days);
        Assert.True(Player.RemainDailyRewardNextTimeSec() > 0);
        Assert.True(Await<ResPacketDailyRewardClaim>(NetRequestDailyRewardClaim.Request).IsError());

        Assert.False(Await<ResPacketDailySpinRewardClaim>(NetRequestDailySpinRewardClaim.Request).IsError());
        Assert.True(Await<ResPacketDailySpinRewardClaim>(NetRequestDailySpinRewardClaim.Request).IsError());
        Player.SetDailySpinRewardStatus(new PacketDataUserDailySpinRewardStatus { left_time = 600 }, true);
        // A left time of 600 seconds must read back as 599 or 600, allowing for time spent in
        // between.
        Assert.InRange(Player.RemainDailySpinRewardNextTimeSec(), 599, 600);
    }

    [Fact]
    public void TheCoinSpinTutorialReopensTheStepSpinAsItsTutorial()
    {
        LogIn();
        ((PopupCoinSpinTutorial)Popups.Open(PopupType.PopupCoinSpinTutorial)).OnClick();
        Assert.Equal(PopupType.PopupEventStepSpinReward, Popups.CurrentPopupType);
        Assert.True(PopupStepSpinReward.isTutorial);
        // The static tutorial flag is cleared so it cannot carry over into later tests.
        PopupStepSpinReward.isTutorial = false;
    }
}
