using System.Globalization;
using UnityEngine;

namespace Dorteria.GDPR
{
    /// <summary>
    /// The GDPR consent check: a first player in a European Union country is shown the notice
    /// (PopupNoticeGDPR) once the lobby is shown, as the change from the title closes every popup;
    /// an agreed notice is remembered for the app version.
    /// </summary>
    public class PopupDorteriaGDPR : MonoSingleton<PopupDorteriaGDPR>
    {
        public const string AgreedKey = "GDPR_AGREED";

        string pendingVersion;

        static readonly string[] EURegions =
        {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT",
            "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
        };

        public void CheckGDPR(bool isFirstPlayer, string storeMarket, string appVersion)
        {
            string region = CultureInfo.CurrentCulture.Name.Length > 0 ? new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName : string.Empty;
            if (isFirstPlayer && System.Array.IndexOf(EURegions, region) >= 0 && PlayerPrefs.GetString(AgreedKey, string.Empty) != appVersion)
            {
                pendingVersion = appVersion;
            }
        }

        void Update()
        {
            if (pendingVersion != null && MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
            {
                string appVersion = pendingVersion;
                pendingVersion = null;
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupNoticeGDPR, true, null, () => PlayerPrefs.SetString(AgreedKey, appVersion));
            }
        }
    }
}
