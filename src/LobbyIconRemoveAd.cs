/*
 * Lobby icon that plays a click sound and opens the ad-removal popup.
 */
using UnityEngine;

public class LobbyIconRemoveAd : LobbyIcon
{
    #region Private Variables
    LobbyIconType type = LobbyIconType.RemoveAd;
    #endregion Private Variables

    #region Public Methods

    public void OnPressButton()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAdRemove);
    }

    #endregion Public Methods
}
