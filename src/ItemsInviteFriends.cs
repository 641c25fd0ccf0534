/*
 * Binds one invitable friend row, from either Facebook friend data or app friend data. SetItem
 * sets the name, user ID, starting checkbox state and a reserved profile picture download. Each
 * toggle change is passed, together with the row's user ID, to the callback given to SetItem.
 */
using UnityEngine;

using UnityEngine.UI;
using System;

public class ItemsInviteFriends : MonoBehaviour {
    public RawImage ImageProfile;
    public Text TextName;
    public Toggle toggleCheck;
    public string userID;
    Action<string, bool> eventToogle;
    public void SetItem(FB_Friends_Data fbFriensData, Action<string, bool> onValueChanged, bool defaultToggleValue = true) {
        TextName.text = fbFriensData.first_name;
        userID = fbFriensData.id;
        eventToogle = onValueChanged;
        toggleCheck.isOn = defaultToggleValue;
        MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, fbFriensData.picture.data.url, ImageProfile);
    }

    public void SetItem(PacketDataAppFriend fbFriensData, Action<string, bool> onValueChanged, bool defaultToggleValue = true) {
        TextName.text =
            MonoSingleton<PlayerDataManager>.Instance.GetFacebookName(fbFriensData.uid);
        userID = fbFriensData.uid;
        eventToogle = onValueChanged;
        toggleCheck.isOn = defaultToggleValue;

        MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID,
        MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(userID),
        ImageProfile);
    }

    /// <summary>
    /// Does nothing until SetItem has stored a callback, and the user ID it passes is whichever one
    /// SetItem last assigned.
    /// </summary>
    public void OnValueChanged(bool toggle) {
        if (eventToogle != null) eventToogle(userID, toggle);
    }
}
