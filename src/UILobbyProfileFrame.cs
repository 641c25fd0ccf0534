/*
 * Shows a profile picture in ImageProfile and records the slot index. SetData downloads a Facebook
 * picture only when signed in. SetData_LovelyFriend downloads one for login_type 1 and otherwise
 * picks a built-in image by name_no modulo the image count, e.g. name_no 7 with 5 images gives
 * index 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyProfileFrame : MonoBehaviour
{
    public RawImage ImageProfile;
    [HideInInspector]
    public int PositionIndex;

    public void SetData(string uid, string url, int positionIndex = 0)
    {
        this.PositionIndex = positionIndex;
        if (MonoSingleton<FacebookManager>.Instance.IsLogin)
        {
            MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(uid, url, this.ImageProfile);
        }
    }

    public void SetData_LovelyFriend(PacketDataFriend info, int positionIndex)
    {
        this.PositionIndex = positionIndex;
        if (info.login_type == 1)
        {
            MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(info.uid, MonoSingleton<FacebookManager>.Instance.GetPictureURL(info.uid, 46, 46, null, true), this.ImageProfile);
        }
        else
        {
            var index = info.name_no % MonoSingleton<UIManager>.Instance.profileUser.Length;
            this.ImageProfile.texture = MonoSingleton<UIManager>.Instance.profileUser[index].texture;
        }
    }
}
