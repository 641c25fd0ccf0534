/*
 * Fills a quest row from the server quest table with a quest-type icon, an optional description
 * and up to two rewards. Each reward is shown as an icon and a count with an x in front of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsQuestList : MonoBehaviour {
    public Text TextDesc;
    public Image ImageIcon;
    public Image ImageRewardIcon;
    public Text TextRewardCount;

    public GameObject ObjReward2;
    public Image ImageRewardIcon2;
    public Text TextRewardCount2;

    

    public void SetItem(int orderIndex, int questIndex) {
        // A quest index that is missing from the table returns at once and leaves the row's
        // previous content unchanged.
        if(MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest.ContainsKey(questIndex) == false) return;

        ImageIcon.sprite = QuestManager.GetSprite(MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex].questType);
        if(TextDesc != null)
            QuestManager.SetQuestDescText(TextDesc, questIndex);
        // Rewards are filled in only when both first-reward fields are assigned, and a reward
        // value of 5 is shown as x5.
        if(ImageRewardIcon != null && TextRewardCount != null) {
            ImageRewardIcon.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex].reward_1, true);
            TextRewardCount.text = "x" + MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex].reward_value_1;

            // A reward_2 of 0 means there is no second reward, so its object is hidden.
            if(MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex].reward_2 != 0) {
                ObjReward2.SetActive(true);
                ImageRewardIcon2.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex].reward_2, true);
                TextRewardCount2.text = "x" + MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest[questIndex].reward_value_2;
            }
            else ObjReward2.SetActive(false);
        }
    }
}
