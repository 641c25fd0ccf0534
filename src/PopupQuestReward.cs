/*
 * Shows the reward for one finished quest or for clearing every quest, and on claim hands it out
 * and opens the next pending reward popup. SetItemOneQuest or SetItemAllClear must run after the
 * popup opens and before OnPressClaim, which decides what to claim from the index they store.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupQuestReward : Popup 
{
	public Text			TextCompleteInfo;
	
	public Image		ImageRewardIcon;
	public Text			TextRewardCount;
	public GameObject	ObjQuestInfo;
	
	public GameObject	ObjReward2;
	public Image		ImageRewardIcon2;
	public Text			TextRewardCount2;
	
	public Image		ImageQuestIcon;
	public Text			TextQuestTitle;
	
	/// <summary>
	/// Index into QuestManager's m_QuestUserData, or -1 while the all-clear reward is shown;
	/// OnPressClaim branches on this value.
	/// </summary>
	int m_nUserQuestListIndex = -1;
	
	public void SetItemOneQuest(int userQuestListIndex)
	{
		this.m_nUserQuestListIndex = userQuestListIndex;
		
		// The spec is looked up by the quest's table index stored in the user entry, not by the
		// entry's list position.
		PacketDataSpecQuest questSpec = MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[
				MonoSingleton<QuestManager>.Instance.m_QuestUserData[userQuestListIndex].index];
		
		ObjQuestInfo.SetActive(true);
		MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextCompleteInfo, "POPUP_QUEST_REWARD_DESC");
		
		ImageRewardIcon.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)questSpec.reward_1, true);
		TextRewardCount.text = "x" + questSpec.reward_value_1;
		
		// The second slot shows only when both its item and its count are positive; for example
		// reward_2 of 5 with reward_value_2 of 0 stays hidden.
		ObjReward2.SetActive(false);
		if(questSpec.reward_2 > 0 && questSpec.reward_value_2 > 0)
		{
			ObjReward2.SetActive(true);
			ImageRewardIcon2.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)questSpec.reward_2, true);
			TextRewardCount2.text = "x" + questSpec.reward_value_2;
		}
		
		ImageQuestIcon.sprite = QuestManager.GetSprite(questSpec.questType);
		QuestManager.SetQuestDescText(TextQuestTitle, MonoSingleton<QuestManager>.Instance.m_QuestUserData[userQuestListIndex].index);
	}
	
	public void SetItemAllClear()
	{
		this.m_nUserQuestListIndex = -1;
		
		ObjQuestInfo.SetActive(false);
		MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextCompleteInfo, "POPUP_QUEST_REWARD_ALL_CLEAR_DESC");
		
		ImageRewardIcon.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(
				(ServerItemIndex)(MonoSingleton<ServerDataTable>.Instance.QuestAllCelarRewardItemIndex), true);
		TextRewardCount.text = "x" + MonoSingleton<ServerDataTable>.Instance.QuestAllClearRewardCount;
		
		ObjReward2.SetActive(false);
	}
	
	public void OnPressClaim()
	{
		OnEventClose();
		
		if(m_nUserQuestListIndex == -1)
		{
			MonoSingleton<QuestManager>.Instance.RecvAllClearReward();
		}
		else
		{
			MonoSingleton<QuestManager>.Instance.m_QuestUserData[m_nUserQuestListIndex].OnPressClaim(false);
		}
		
		// Takes the first completed quest in list order whose reward is not yet received and opens
		// a new popup for it, returning so only one popup opens per claim; the all-clear popup is
		// offered only when no such quest remains and its reward is still unclaimed.
		for(int i=0; i<MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; i++)
		{
			if(MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].IsComplete() == true 
					&& MonoSingleton<QuestManager>.Instance.m_QuestUserData[i].isRecvReward == false)
			{
				PopupQuestReward popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestReward, false) as PopupQuestReward;
				popup.SetItemOneQuest(i);
				return;
			}
		}
		
		if(MonoSingleton<QuestManager>.Instance.IsAllClear() == true && MonoSingleton<QuestManager>.Instance.IsRecvAllClearReward == false)
		{
			PopupQuestReward popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestReward, false) as PopupQuestReward;
			popup.SetItemAllClear();
			return;
		}
	}
}
