/*
 * Shows the lucky letter's text with the server's life-reward count; Claim adds that many lives,
 * ends the letter in the player data, runs the optional removeMessageBox callback and closes the
 * popup.
 */
using System;
using UnityEngine.UI;

/// <summary>The lucky letter of the message center: Claim gives its reward and removes the letter.</summary>
public class PopupLuckyLetter : Popup
{
    public Text TextDesc;

    /// <summary>
    /// NonSerialized keeps Unity from saving it; the opener sets it, and when it is unset Claim
    /// skips it.
    /// </summary>
    [NonSerialized] public Action removeMessageBox;

    public void SetContent()
    {
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, "Popup_LuckyLetter_Desc", MonoSingleton<ServerDataTable>.Instance.messageLifeRewardCount);
    }

    public void OnPressClaim()
    {
        MonoSingleton<PlayerDataManager>.Instance.IncreaseLife(MonoSingleton<ServerDataTable>.Instance.messageLifeRewardCount, AppEventManager.ItemEarnedBy.Other_Reward);
        MonoSingleton<PlayerDataManager>.Instance.EndLuckyLetter();
        if (removeMessageBox != null)
        {
            removeMessageBox();
        }
        OnEventClose();
    }
}
