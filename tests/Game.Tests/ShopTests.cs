using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    static PopupManager Popups => MonoSingleton<PopupManager>.Instance;
    static PlayerDataManager Player => MonoSingleton<PlayerDataManager>.Instance;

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
        Assert.False(Player.CheckedCanGetFreeLife);

        Popups.CloseAllPopup(false);
        Player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, 1);
        OpenHeartShop().OnPressBuyFree();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupInAppPurchaseFailed);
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

    [Fact]
    public void APaidCoinPurchaseIsGrantedOnceByTheServer()
    {
        LogIn();
        var shop = (PopupShopCoin)Popups.Open(PopupType.PopupShopCoin);
        Engine.Frame();
        StandInStore.ApproveNextPurchase();
        shop.OnPressBuy(2);
        RunUntil(() => Player.Coin == 1050);
        Assert.Equal(1050, ServerCoins());
    }

    [Fact]
    public void TheMembershipsDailyRewardIsClaimedOnceADay()
    {
        LogIn();
        var membership = (PopupSubscription)Popups.Open(PopupType.PopupSubscription);
        membership.SetPopup();
        Engine.Frame();
        StandInStore.ApproveNextPurchase();
        membership.OnPressBuySubscription();
        RunUntil(() => Player.SubscriptionIndex == 1);

        membership.OnPressClaim();
        RunUntil(() => Player.IsTodayRewardedCount == 1);
        Assert.Equal(600, ServerCoins());
        ResPacketGetSubscriptionReward again = null;
        NetRequestGetSubscriptionReward.Request(res => again = res);
        RunUntil(() => again != null);
        Assert.True(again.IsError());
    }
}
