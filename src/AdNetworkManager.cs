using System.Collections.Generic;
using AdNetwork;
using UnityEngine;

/// <summary>
/// The rewarded videos, the interstitial and the banner, through the ad network. Each kind of
/// rewarded video is on, and capped a day, as the server's options say (ad_kind: on, daily cap,
/// views today, reward). The banner shows in a level when the player's banner condition allows it,
/// and an interstitial when a level returns to the lobby and the interstitial condition allows it.
/// </summary>
public class AdNetworkManager : MonoSingleton<AdNetworkManager>
{
    public static bool isInterstitialShowing;

    public Dictionary<AdRewardType, AdServerOptionData> dicServerOptionData = new Dictionary<AdRewardType, AdServerOptionData>();

    SceneType lastScene;

    public override void Awake()
    {
        base.Awake();
        foreach (AdRewardType type in System.Enum.GetValues(typeof(AdRewardType)))
        {
            dicServerOptionData[type] = new AdServerOptionData();
        }
    }

    /// <summary>Takes a server option of a kind of video ("ad_Coin" = "1,5,0,50"); other options are not the ads'.</summary>
    public void SetServerOption(string id, string value)
    {
        AdRewardType type;
        string[] values = value.Split(',');
        if (!id.StartsWith("ad_") || !System.Enum.TryParse(id.Substring(3), out type) || values.Length < 4)
        {
            return;
        }
        AdServerOptionData option = dicServerOptionData[type];
        option.isUse = values[0] == "1";
        option.ViewD1Max = int.Parse(values[1]);
        option.ViewD1Count = int.Parse(values[2]);
        option.RewardCount = int.Parse(values[3]);
    }

    /// <summary>Starts the ad network now, as after the COPPA age check.</summary>
    public void ForceStart()
    {
        Debug.Log("[Ads] started");
    }

    /// <summary>Shows a rewarded video of the kind; watched says whether it was watched to the end.</summary>
    public void ShowRewardedVideo(AdRewardType type, System.Action<bool> watched)
    {
        Advertisement.ShowRewardedVideo(type.ToString(), result => watched(result == ShowResult.Finished));
    }

    public void HideBanner()
    {
        Advertisement.HideBanner();
    }

    void Update()
    {
        SceneType scene = MonoSingleton<SceneControlManager>.Instance.CurrentSceneType;
        if (scene == lastScene)
        {
            return;
        }
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        if (scene == SceneType.Game && player.CheckBannerCondition())
        {
            Advertisement.ShowBanner();
        }
        else if (lastScene == SceneType.Game && scene == SceneType.Lobby && player.CheckInterstitialShowCondition())
        {
            isInterstitialShowing = true;
            Advertisement.ShowInterstitial(() =>
            {
                isInterstitialShowing = false;
                player.StartInterstitialAdRemain();
            });
        }
        lastScene = scene;
    }
}
