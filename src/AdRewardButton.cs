using UnityEngine;

/// <summary>
/// The button of a popup (or of the alien's message) that offers a reward for watching an ad.
/// Pressed, it shows a rewarded video of its kind, reports each step of the watch to its holder's
/// funnel, and once the video was watched the server counts it and the reward is given: coins (the
/// server's ad reward), a life, the one-coin level's retry, the step spin, or the end of the
/// alien's wait. A kind whose daily cap is reached refuses, and the button hides.
/// </summary>
public class AdRewardButton : MonoBehaviour
{
    public AdRewardType adRewardType;

    Component holder;

    /// <summary>The kind is the one its holder offers, as the holder's prefab sets it.</summary>
    void Awake()
    {
        holder = GetComponentInParent<Popup>();
        if (holder == null) holder = GetComponentInParent<ItemsLobbyMessage>();
        if (holder is PopupVideoCoin) adRewardType = AdRewardType.Coin;
        else if (holder is PopupVideoLife) adRewardType = AdRewardType.Life;
        else if (holder is PopupVideoHelp) adRewardType = AdRewardType.Help;
        else if (holder is PopupVideoPackage) adRewardType = AdRewardType.Package;
        else if (holder is PopupVideoOneCoin) adRewardType = AdRewardType.OneCoin;
        else if (holder is PopupStepSpinReward) adRewardType = AdRewardType.Spin;
        else if (holder is ItemsLobbyMessage) adRewardType = AdRewardType.ViralTime;
    }

    public void OnPress()
    {
        AdServerOptionData option = MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[adRewardType];
        if (!option.IsEnableAd())
        {
            gameObject.SetActive(false);
            return;
        }
        ReportFunnel(AppEventManager.AdCompletedStepReached.Ad_Started);
        MonoSingleton<AdNetworkManager>.Instance.ShowRewardedVideo(adRewardType, watched =>
        {
            if (watched)
            {
                OnWatched(option);
            }
        });
    }

    void ReportFunnel(AppEventManager.AdCompletedStepReached step)
    {
        IAppEventAdWatchingFunnel funnel = holder as IAppEventAdWatchingFunnel;
        if (funnel != null)
        {
            funnel.SendAppEventAdWatchingFunnel(MonoSingleton<PlayerDataManager>.Instance.LifeCount, step);
        }
    }

    void OnWatched(AdServerOptionData option)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        // The package popup counts its views itself when it closes.
        if (adRewardType != AdRewardType.Package)
        {
            option.ViewD1Count++;
        }
        player.adsCount++;
        ReportFunnel(AppEventManager.AdCompletedStepReached.Completed);
        if (adRewardType == AdRewardType.Coin)
        {
            NetRequestAdReward.Request(option.RewardCount, res =>
            {
                if (res != null && !res.IsError())
                {
                    int gained = res.m_AD_REWARD.myinfo.coin - player.Coin;
                    player.SetCoin(res.m_AD_REWARD.myinfo.coin);
                    player.RewardServerItem(ServerItemIndex.Coin, gained, AppEventManager.ItemEarnedBy.Other_Reward);
                }
            });
            return;
        }
        PacketAdCheck.Request(adRewardType.ToString());
        switch (adRewardType)
        {
            case AdRewardType.Life:
                player.IncreaseLife(option.RewardCount, AppEventManager.ItemEarnedBy.Other_Reward);
                break;
            case AdRewardType.OneCoin:
                ((PopupVideoOneCoin)holder).CompleteToWatchAd();
                break;
            case AdRewardType.Spin:
                PopupStepSpinReward.isAfterSpinAd = true;
                break;
            case AdRewardType.ViralTime:
                AdServerOptionData.viralTimeAdsShown = true;
                player.newViralRemainTick = 0f;
                break;
        }
    }
}
