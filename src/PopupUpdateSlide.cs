/*
 * Popup whose button opens the game's store page for the running platform. It uses one address on
 * iPhone, and on Android one that depends on whether GlobalSetting.storeMarket is GooglePlay or
 * AmazonStore; other platforms or markets open nothing.
 */
using UnityEngine;

public class PopupUpdateSlide : PopupGameMessage
{
    public PopupUpdateSlide()
    {
    }

    public void PressGoToMarketButton()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/app/sweet-road/id1121547040");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (GlobalSetting.storeMarket == StoreMarket.GooglePlay)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.sr");
            }
            else if (GlobalSetting.storeMarket == StoreMarket.AmazonStore)
            {
                Application.OpenURL("amzn://apps/android?p=com.dorteria.sr");
            }
        }
    }
}
