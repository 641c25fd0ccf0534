/*
 * Tests the shop popups against the server: lives bought for coins, the one free refill, a store
 * purchase approved through StandInStore, and many packs whose purchase goes unpaid. ServerCoins
 * reads the coin count the server holds through the league info request, so a test can show the
 * server stayed at the starting 500. AssertUnpaid is the shared check for an unapproved purchase:
 * the failed purchase popup appears and the server's coins do not change.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>The player's coins as the server keeps them.</summary>
    static int ServerCoins()
    {
        ResPacketLeagueInfo info = null;
        NetRequestLeagueInfo.Request(res => info = res);
        RunUntil(() => info != null);
        return info.m_LEAGUE_INFO.myinfo.coin;
    }

    static PopupShopLife OpenHeartShop()
    {
        MonoSingleton<UIManager>.Instance.OnPopupShopLife();
        var shop = (PopupShopLife)Popups.CurrentPopup;
        Engine.Frame();
        return shop;
    }

    [Fact]
    public void TheHeartShopFillsTheMissingLivesForTheirCoins()
    {
        LogIn();
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        OpenHeartShop().OnPressPurchaseButton();
        RunUntil(() => Player.LifeCount == 5);
        // Refilling two lives costs 40 coins, so 500 drops to 460 on both the client and the
        // server.
        Assert.Equal(460, Player.Coin);
        Assert.Equal(460, ServerCoins());
    }

    [Fact]
    public void TheFreeRefillIsGivenOnce()
    {
        LogIn();
        Assert.True(Player.CheckedCanGetFreeLife);
        while (Player.LifeCount > 0) Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        OpenHeartShop().OnPressBuyFree();
        RunUntil(() => Player.LifeCount == 5);
        // The refill is used up, so the flag is cleared.
        Assert.False(Player.CheckedCanGetFreeLife);

        Popups.CloseAllPopup(false);
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        OpenHeartShop().OnPressBuyFree();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupInAppPurchaseFailed);
        // The second free refill fails, the life count stays at 4, and the server's coins are
        // unchanged.
        Assert.Equal(4, Player.LifeCount);
        Assert.Equal(500, ServerCoins());
    }

    [Fact]
    public void AnUnpaidPurchaseOpensThePurchaseFailedPopupAndGrantsNothing()
    {
        LogIn();
        var removeAd = (PopupRemoveAd)Popups.Open(PopupType.PopupAdRemove);
        Engine.Frame();
        removeAd.OnPressPackagePurchaseButton();
        Assert.Equal(PopupType.PopupInAppPurchaseFailed, Popups.CurrentPopupType);
        Assert.Equal(500, ServerCoins());
    }

    /// <summary>A pack's unpaid purchase ends in the purchase-failed popup with nothing granted.</summary>
    static void AssertUnpaid(System.Action buy)
    {
        Engine.Frame();
        buy();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupInAppPurchaseFailed);
        Assert.Equal(500, ServerCoins());
    }

    [Fact]
    public void TheLifePackIsUnpaidAndItsCloseOffersTheCrossPromotionFromTheServer()
    {
        LogIn();
        var pack = (PopupShopLife2)Popups.Open(PopupType.PopupShopLife2);
        pack.SetPopup();
        // The cost text shows the product price.
        Assert.Equal("$2.99", pack.PackageCost.text);
        AssertUnpaid(pack.OnPressButtonPurchaseByCash);
        Popups.CloseAllPopup(false);
        // With the free life flag cleared, closing the pack opens the cross promotion popup.
        Player.CheckedCanGetFreeLife = false;
        pack = (PopupShopLife2)Popups.Open(PopupType.PopupShopLife2);
        Engine.Frame();
        pack.OnEventClose();
        var promotion = (PopupCrossPromotion)Popups.CurrentPopup;
        // Pressing Go is observed through its console line, which must carry the store link taken
        // from the server data.
        Assert.Contains("[OpenURL] https://store.example/apps/another-puzzle", ConsoleDuring(promotion.OnPressGo, "[OpenURL]"));
    }

    [Fact]
    public void TheUnlimitedLifePackIsUnpaid()
    {
        LogIn();
        var pack = (PopupShopLifeUnlimited)Popups.Open(PopupType.PopupShopLifeUnlimited);
        AssertUnpaid(pack.OnPressPackagePurchaseButton);
        Assert.Equal(5, Player.LifeCount);
    }

    [Fact]
    public void TheLobbysSeasonEventPackIsUnpaid()
    {
        LogIn(data =>
        {
            // The Black Friday event type makes the lobby's season icon open the event pack.
            data["season_event"]["event_type"] = (int)ServerTableIndex.BlackFriday;
            data["season_event"]["sale_info_1"]["sp_idx"] = 9;
        });
        ((SceneLobby)MonoSingleton<SceneControlManager>.Instance.CurrentScene).OnPressSeasonEventIcon();
        AssertUnpaid(((PopupSeasonEventPack)Popups.CurrentPopup).OnPressButtonBuy);
    }

    [Fact]
    public void TheBoosterPackIsUnpaid()
    {
        // Package 3's entry list is emptied, which the fallback check at the end of this test
        // relies on.
        LogIn(data => data["spec"]["package"][3]["list"] = new Newtonsoft.Json.Linq.JArray());
        var pack = (PopupBoosterPack)Popups.Open(PopupType.PopupBoosterPack);
        pack.SetPopup(Booster.BoosterType.Hammer);
        AssertUnpaid(pack.OnPressButtonBuy);
        Assert.Equal(0, (int)Player.BoosterCount[(int)Booster.BoosterType.Hammer]);

        // The push offer of a package without entries shows its fallback count.
        pack = (PopupBoosterPack)Popups.Open(PopupType.PopupBoosterPack);
        pack.SetPopup(Booster.BoosterType.CandyCrane, true);
        // A pack pushed with no entries shows the fallback reward count.
        Assert.Equal("x10", pack.textRewardCount.text);
    }

    [Fact]
    public void TheBuyBackPackIsUnpaid()
    {
        LogIn();
        GameMain.main = new GameMain();
        var pack = (PopupBuyBack)Popups.Open(PopupType.PopupBuyBack);
        pack.SetPopup(false);
        AssertUnpaid(pack.OnPressButtonBuy);
    }

    [Fact]
    public void ThePushCoinOfferIsUnpaid()
    {
        LogIn();
        var offer = (PopupShopSalesCoinByPush)Popups.Open(PopupType.PopupShopSalesCoinByPush);
        offer.SetData(2);
        AssertUnpaid(offer.OnPressPurchaseButton);
    }

    [Fact]
    public void APaidCoinPurchaseIsGrantedOnceByTheServer()
    {
        LogIn();
        var shop = (PopupShopCoin)Popups.Open(PopupType.PopupShopCoin);
        Engine.Frame();
        StandInStore.ApproveNextPurchase();
        shop.OnPressBuy(2);
        // The approved purchase of product 2 adds 550 coins, taking 500 to 1050, and the server
        // agrees.
        RunUntil(() => Player.Coin == 1050);
        Assert.Equal(1050, ServerCoins());
    }

    [Fact]
    public void TheMembershipsDailyRewardIsClaimedOnceADay()
    {
        LogIn();
        var membership = (PopupSubscription)Popups.Open(PopupType.PopupSubscription);
        Player.subscriptionBuyIdx = 2;
        membership.SetPopup();
        // The popup is set up for index 2 and then for 1, so it ends bound to the first
        // membership.
        Player.subscriptionBuyIdx = 1;
        membership.SetPopup();
        Engine.Frame();
        StandInStore.ApproveNextPurchase();
        membership.OnPressBuySubscription();
        RunUntil(() => Player.SubscriptionIndex == 1);

        membership.OnPressClaim();
        RunUntil(() => Player.IsTodayRewardedCount == 1);
        // The daily claim adds 100 coins on the server, and a repeat claim the same day is an
        // error.
        Assert.Equal(600, ServerCoins());
        ResPacketGetSubscriptionReward again = null;
        NetRequestGetSubscriptionReward.Request(res => again = res);
        RunUntil(() => again != null);
        Assert.True(again.IsError());
    }
}
