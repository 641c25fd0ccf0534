/*
 * A lobby message-center row: SetItem keeps the message type and shows its localized text, keyed
 * by a fixed prefix plus the enum name; pressing it plays a click and opens the lovely-friend
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A message-center row that leads to the lovely-friend requests or accepts.</summary>
public class ItemsLobbyMessage_LovelyFriend : MonoBehaviour
{
    public Text TextDesc;

    public ItemsMessageType_LovelyFriend type;

    public void SetItem(ItemsMessageType_LovelyFriend messageType)
    {
        type = messageType;
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextDesc, "UI_MessageCenter_LovelyFriend_" + messageType);
    }

    public void OnPressButton()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLovelyFriend);
    }
}
