using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewarded, interstitial and banner ads. No ad network is here: no ad plays, and a video
/// that is shown reports that it was watched to the end, so the reward path runs.
/// </summary>
public class AdNetworkManager : MonoSingleton<AdNetworkManager>
{
    public static bool isInterstitialShowing;

    public Dictionary<AdRewardType, AdServerOptionData> dicServerOptionData = new Dictionary<AdRewardType, AdServerOptionData>();

    public override void Awake()
    {
        base.Awake();
        foreach (AdRewardType type in System.Enum.GetValues(typeof(AdRewardType)))
        {
            dicServerOptionData[type] = new AdServerOptionData();
        }
    }

    /// <summary>Starts the ad network now, as after the COPPA age check.</summary>
    public void ForceStart()
    {
        Debug.Log("[Ads] started");
    }

    /// <summary>No banner is ever shown here, so there is none to hide.</summary>
    public void HideBanner()
    {
    }
}
