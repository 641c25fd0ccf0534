using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

/// <summary>
/// The quests: a few quests drawn from the server's quest table, each counted up by Process as the
/// player does what it asks, each with its reward, and a reward for clearing them all. The quests
/// are drawn anew on a reset or when they are all rewarded; they are kept on the device.
/// </summary>
public class QuestManager : MonoSingleton<QuestManager>
{
    public const int QuestCount = 3;
    const string DataKey = "QuestUserData";

    /// <summary>One of the player's quests and how far it has come.</summary>
    [Serializable]
    public class QuestUserData
    {
        public int index;
        public int progress;
        public bool isRecvReward;

        internal PacketDataSpecQuest Spec
        {
            get
            {
                PacketDataSpecQuest spec;
                return MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest.TryGetValue(index, out spec) ? spec : null;
            }
        }

        public bool IsComplete()
        {
            PacketDataSpecQuest spec = Spec;
            return spec != null && progress >= spec.clear_num;
        }

        public float GetProgressSliderValue()
        {
            PacketDataSpecQuest spec = Spec;
            return spec == null || spec.clear_num <= 0 ? 0f : Mathf.Clamp01((float)progress / spec.clear_num);
        }

        public string GetProgressSliderValueText()
        {
            PacketDataSpecQuest spec = Spec;
            return spec == null ? string.Empty : Mathf.Min(progress, spec.clear_num) + "/" + spec.clear_num;
        }

        /// <summary>Gives the quest's rewards once it is complete; with showPopup the reward popup opens. False when nothing was given.</summary>
        public bool OnPressClaim(bool showPopup)
        {
            PacketDataSpecQuest spec = Spec;
            if (spec == null || !IsComplete() || isRecvReward)
            {
                return false;
            }
            isRecvReward = true;
            List<RewardItemData> rewards = new List<RewardItemData>();
            rewards.Add(new RewardItemData((ServerItemIndex)spec.reward_1, spec.reward_value_1));
            if (spec.reward_2 != 0)
            {
                rewards.Add(new RewardItemData((ServerItemIndex)spec.reward_2, spec.reward_value_2));
            }
            foreach (RewardItemData reward in rewards)
            {
                GiveReward(reward.item_index, reward.value);
            }
            MonoSingleton<QuestManager>.Instance.SaveData();
            if (showPopup)
            {
                PopupRewardItems popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
                if (popup)
                {
                    popup.SetData(rewards.ToArray());
                }
            }
            return true;
        }
    }

    [Serializable]
    class SavedData
    {
        public List<QuestUserData> quests = new List<QuestUserData>();
        public bool isRecvAllClearReward;
        public int lastResetTimestamp;
    }

    public List<QuestUserData> m_QuestUserData = new List<QuestUserData>();
    public bool IsRecvAllClearReward;
    public int lastResetTimestamp;

    /// <summary>Coins are kept on the server: the reward adds them there, and the balance it answers becomes the player's.</summary>
    public static void GiveReward(ServerItemIndex itemIndex, int count, AppEventManager.ItemEarnedBy earnedBy = AppEventManager.ItemEarnedBy.Other_Reward)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        if (itemIndex != ServerItemIndex.Coin)
        {
            player.RewardServerItem(itemIndex, count, earnedBy);
            return;
        }
        List<NetRewardItemList> rewards = new List<NetRewardItemList>();
        rewards.Add(new NetRewardItemList { gid = player.CurrentLevelNo, reward_item_idx = (int)itemIndex, reward_count = count });
        NetRequestRewardItem.Request(rewards, res =>
        {
            if (res != null && res.m_REWARD != null && !res.IsError())
            {
                player.SetCoin(res.m_REWARD.myinfo.coin);
                player.RewardServerItem(itemIndex, count, earnedBy);
            }
        });
    }

    public static Sprite GetSprite(QuestType type)
    {
        return Resources.Load<Sprite>("UI/Quest/QuestIcon_" + type);
    }

    /// <summary>The quest's text, its clear count filled in.</summary>
    public static void SetQuestDescText(Text text, int questIndex)
    {
        PacketDataSpecQuest spec;
        if (MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest.TryGetValue(questIndex, out spec))
        {
            MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(text, "Quest_Desc_" + spec.questType, spec.clear_num);
        }
    }

    public void LoadData()
    {
        string json = PlayerPrefs.GetString(DataKey, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        SavedData saved = JsonReader.Deserialize<SavedData>(json);
        m_QuestUserData = saved.quests ?? new List<QuestUserData>();
        IsRecvAllClearReward = saved.isRecvAllClearReward;
        lastResetTimestamp = saved.lastResetTimestamp;
    }

    void SaveData()
    {
        SavedData saved = new SavedData { quests = m_QuestUserData, isRecvAllClearReward = IsRecvAllClearReward, lastResetTimestamp = lastResetTimestamp };
        PlayerPrefs.SetString(DataKey, JsonWriter.Serialize(saved));
    }

    /// <summary>Counts one more of the action for each quest of that kind; with isSet the count is set to one instead.</summary>
    public void Process(QuestType type, bool isSet)
    {
        bool changed = false;
        foreach (QuestUserData quest in m_QuestUserData)
        {
            PacketDataSpecQuest spec = quest.Spec;
            if (quest.isRecvReward || spec == null || spec.questType != type)
            {
                continue;
            }
            quest.progress = isSet ? 1 : quest.progress + 1;
            changed = true;
        }
        if (changed)
        {
            SaveData();
        }
    }

    public bool IsAllClear()
    {
        return m_QuestUserData.Count > 0 && m_QuestUserData.TrueForAll(quest => quest.IsComplete());
    }

    /// <summary>The share of the quests that are complete.</summary>
    public float GetTotalProgressSliderValue()
    {
        return m_QuestUserData.Count == 0 ? 0f : (float)m_QuestUserData.FindAll(quest => quest.IsComplete()).Count / m_QuestUserData.Count;
    }

    /// <summary>New quests are due when there are none, or when every one has been rewarded with the all-clear reward.</summary>
    public bool CheckRefreshQuest()
    {
        return m_QuestUserData.Count == 0 || (IsAllClear() && IsRecvAllClearReward && m_QuestUserData.TrueForAll(quest => quest.isRecvReward));
    }

    public void RecvAllClearReward()
    {
        if (IsRecvAllClearReward || !IsAllClear())
        {
            return;
        }
        IsRecvAllClearReward = true;
        GiveReward((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.QuestAllCelarRewardItemIndex, MonoSingleton<ServerDataTable>.Instance.QuestAllClearRewardCount);
        SaveData();
    }

    /// <summary>Draws new quests from the table's quests in use, and starts the reset's cool time.</summary>
    public void ResetQuest()
    {
        List<PacketDataSpecQuest> candidates = new List<PacketDataSpecQuest>();
        foreach (PacketDataSpecQuest spec in MonoSingleton<ServerDataTable>.Instance.m_dicTableQuest.Values)
        {
            if (spec.is_use == 1)
            {
                candidates.Add(spec);
            }
        }
        m_QuestUserData.Clear();
        while (m_QuestUserData.Count < QuestCount && candidates.Count > 0)
        {
            PacketDataSpecQuest pick = candidates[UnityEngine.Random.Range(0, candidates.Count)];
            candidates.Remove(pick);
            m_QuestUserData.Add(new QuestUserData { index = pick.id });
        }
        IsRecvAllClearReward = false;
        lastResetTimestamp = Utils.ConvertToTimestamp(DateTime.UtcNow);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("LastQuestDay", lastResetTimestamp);
        SaveData();
    }
}
