/*
 * Quest icon whose notice badge and animation light up when a quest is complete but unrewarded, or
 * when all quests are cleared. Update recomputes this every frame unless a forced notice is in
 * effect. SetOnNoticeAndAnimation forces the badge on, and SetOffNoticeAndAnimation clears it and
 * hands control back to Update. Presses log analytics with the current notice state and open the
 * quest list popup.
 */
using UnityEngine;

public class LobbyIconQuest : LobbyIcon
{
    #region Private Variables
    LobbyIconType type = LobbyIconType.Quest;
    /// <summary>
    /// Last computed notice state, which the click handler reports as 1 or 0.
    /// </summary>
    bool isActiveNoti = false;
    /// <summary>
    /// While true, Update leaves the badge alone, so a forced notice is not overwritten on the next
    /// frame.
    /// </summary>
    bool isOnNoticeAndAni = false;
    #endregion Private Variables

    #region Public Variables

    public GameObject ObjNotice;
    public Animator ani;

    #endregion Public Variables

    #region MonoBehaviour Methods

    void Update()
    {
        if(isOnNoticeAndAni)
        {
            return;
        }
        isActiveNoti = false;
        // During the UX test the badge stays off unless it is forced on.
        if (!MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
        {
            // The loop does not break early, but one match is enough to turn the notice on.
            for (int i = 0; i < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; i++)
            {
                if (MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].IsComplete() && !MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].isRecvReward)
                {
                    isActiveNoti = true;
                }
            }

            if (MonoSingleton<QuestManager>.Instance.IsAllClear())
            {
                isActiveNoti = true;
            }
        }
        
        ObjNotice.SetActive(isActiveNoti);
        ani.enabled = isActiveNoti;
    }

    #endregion MonoBehaviour Methods

    #region Triggers methods

    public void OnPressButtonQuestList()
    {
        int iconFixLocation = MonoSingleton<LobbyManager>.Instance.GetLobbyIconLocation(type);
        var eventButtonLocation = iconFixLocation == 0 ? AppEventManager.ButtonLocation.LeftTop : AppEventManager.ButtonLocation.LeftBottom;
        int buttonOrder = MonoSingleton<LobbyManager>.Instance.GetIconLocationOrder(type);
        MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonClicked(AppEventManager.LobbyButtonType.Quest, eventButtonLocation, buttonOrder, isActiveNoti ? 1 : 0);
        if (MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonAnimationTest(AppEventManager.LobbyButtonType.Quest, eventButtonLocation, buttonOrder, isActiveNoti);
        }
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestList);
        MonoSingleton<LobbyManager>.Instance.RemoveUXTestIcon(LobbyIconType.Quest);
        MonoSingleton<LobbyManager>.Instance.LobbyIconUXTest();
    }

    #endregion Triggers methods

    #region Public Methods

    public override void SetOnNoticeAndAnimation()
    {
        isOnNoticeAndAni = true;
        isActiveNoti = true;
        ObjNotice.SetActive(isActiveNoti);
        ani.enabled = isActiveNoti;
    }

    public override void SetOffNoticeAndAnimation()
    {
        isOnNoticeAndAni = false;
        isActiveNoti = false;
        ObjNotice.SetActive(isActiveNoti);
        ani.enabled = isActiveNoti;
    }

    #endregion Public Methods
}
