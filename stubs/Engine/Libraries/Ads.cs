// Stand-in for the ad network's SDK behind AdNetworkManager: no ad plays. A rewarded video that is
// shown reports that it was watched to the end, an interstitial closes at once, and a banner is a
// flag; each is written to the console.
using System;

namespace AdNetwork
{
    public enum ShowResult { Finished, Skipped, Failed }

    public static class Advertisement
    {
        public static int InterstitialsShown { get; private set; }
        public static bool IsBannerShowing { get; private set; }

        public static void ShowRewardedVideo(string placement, Action<ShowResult> onFinished)
        {
            UnityEngine.Debug.Log("[Ads] rewarded video " + placement + " watched");
            onFinished?.Invoke(ShowResult.Finished);
        }

        public static void ShowInterstitial(Action onClosed)
        {
            InterstitialsShown++;
            UnityEngine.Debug.Log("[Ads] interstitial shown");
            onClosed?.Invoke();
        }

        public static void ShowBanner()
        {
            IsBannerShowing = true;
            UnityEngine.Debug.Log("[Ads] banner shown");
        }

        public static void HideBanner()
        {
            IsBannerShowing = false;
        }
    }
}
