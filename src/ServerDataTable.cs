/*
 * Holds the server-defined data the game reads at run time: SetSpecTable turns the downloaded JSON
 * into dictionaries keyed by each row's id, and the lookup methods search those. Options arrive as
 * id and value strings; SetOption writes each into the public field whose name matches, ignoring
 * case, so a new option needs a field of that name. UpdateRealTimeOptionTable also hands every
 * option to the ad network manager and saves server-sent options in PlayerPrefs, which
 * LoadTableSpecOption replays. Language lookups fall back to the key, so an empty table shows keys
 * rather than failing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

/// <summary>
/// The game server's tables and options. The spec tables (coins, shop items, packages,
/// subscriptions, quests, step spin rewards, trees, league rewards and the language strings) are
/// read from the copy that the title downloads into the persistent data folder; the options
/// (tail_option of the game info) set the fields of the same name and are kept for the next start.
/// </summary>
public class ServerDataTable : MonoSingleton<ServerDataTable>
{
    /// <summary>The spec tables as the server sends them.</summary>
    [Serializable]
    public class SpecTable
    {
        /// <summary>
        /// Field names match the JSON keys JsonReader fills; a key absent from the file leaves its
        /// array null, which SetSpecTable turns into an empty table.
        /// </summary>
        public PacketDataSpecCoin[] coin;
        public PacketDataSpecItemData[] item_shop;
        public PacketDataSpecPackage[] package;
        public PacketDataSpecSubscription[] subscription;
        public PacketDataSpecQuest[] quest;
        public PacketDataSpecStepSpinReward[] step_spin_reward;
        public PacketDataSpecTree[] tree;
        public PacketDataSpecLeagueReward[] league_reward;
        /// <summary>
        /// Maps language keys to display text and replaces m_dicLang as a whole.
        /// </summary>
        public Dictionary<string, string> lang;
    }

    /// <summary>
    /// Shared with SceneTitle, which builds both the download url and the local path from it.
    /// </summary>
    public const string SpecTableFileName = "spec_table.json";
    /// <summary>
    /// PlayerPrefs key under which the last server options are saved as JSON.
    /// </summary>
    const string SpecOptionKey = "SpecOption";

    /// <summary>
    /// Static, yet an option of the same name can still change it, since SetOption also binds
    /// static fields.
    /// </summary>
    public static int LockedEpisodeNum = 20;

    /// <summary>
    /// SetSpecTable replaces these dictionaries with new ones instead of refilling them, so a
    /// reference taken earlier keeps the old rows.
    /// </summary>
    public Dictionary<int, PacketDataSpecCoin> m_dicTableCoin = new Dictionary<int, PacketDataSpecCoin>();
    public Dictionary<int, PacketDataSpecItemData> m_dicTableItemShop = new Dictionary<int, PacketDataSpecItemData>();
    public Dictionary<int, PacketDataSpecPackage> m_dicTablePackage = new Dictionary<int, PacketDataSpecPackage>();
    public Dictionary<int, PacketDataSpecSubscription> m_dicTableSubscription = new Dictionary<int, PacketDataSpecSubscription>();
    public Dictionary<int, PacketDataSpecQuest> m_dicTableQuest = new Dictionary<int, PacketDataSpecQuest>();
    public Dictionary<int, PacketDataSpecStepSpinReward> m_dicTableStepSpinReward = new Dictionary<int, PacketDataSpecStepSpinReward>();
    public Dictionary<int, TreeObjectSpecData> m_dicTableTree = new Dictionary<int, TreeObjectSpecData>();
    /// <summary>
    /// SetSpecTable never fills the event, daily reward and daily spin tables or the user
    /// subscription list; this class only reads them.
    /// </summary>
    public Dictionary<int, PacketDataEvent> m_dicTableEvent = new Dictionary<int, PacketDataEvent>();
    public Dictionary<int, PacketDataTableDailyReward> m_dicTableDailyReward = new Dictionary<int, PacketDataTableDailyReward>();
    public Dictionary<int, PacketDataTableDailySpinReward> m_dicTableDailySpinReward = new Dictionary<int, PacketDataTableDailySpinReward>();
    public List<PacketDataSpecLeagueReward> m_listLeagueReward = new List<PacketDataSpecLeagueReward>();
    public List<PacketDataSpecSubscriptionItemList> m_listUserSubscriptionReward = new List<PacketDataSpecSubscriptionItemList>();
    public Dictionary<string, string> m_dicLang = new Dictionary<string, string>();

    // Options: each is set by the tail_option of the same name.
    public int ABTestBlockImageAProb = 50;
    /// <summary>
    /// Names are matched ignoring case; each default stands until such an option is applied.
    /// </summary>
    public int ABTestBlockImageBProb = 50;
    /// <summary>
    /// A bool option is true for "1" or "true" in any case, and false for anything else.
    /// </summary>
    public bool EnableABTestBlockImage;
    public bool EnableLobbyIconUXTest;
    public int adSpinStartStep = 3;
    public int adTimeStamp;
    public int bannerAdOn;
    public bool CheckAndroidBundleName;
    public bool EnableDorteriaCrossPromotion;
    public int DailyBonusLevelStartLevel = 20;
    public int DailyBonusStartLevel = 7;
    public int enableStepSpin = 1;
    public int stepSpinStartLevel = 10;
    public int maxStepSpinCount = 10;
    public int GretelsTreeContentsOpenLevel = 15;
    public int InterstitialAdStartLevel = 20;
    public int InterstitialAdStartSessionTimeSec = 300;
    public int leagueStartLevel = 25;
    public int luckyWaitTick = 86400;
    public int maxViralCount = 5;
    public int viralWaitTick = 3600;
    public int viralTickGap = 3600;
    public int viralConditionWaitTick = 600;
    public int viralConditionTickGap = 600;
    public int messageLifeRewardCount = 1;
    public int OCCMidRewardLevel = 3;
    public int QuestStartLevel = 12;
    public int QuestAllCelarRewardItemIndex = (int)ServerItemIndex.Coin;
    public int QuestAllClearRewardCount = 100;
    public int ResetQuestCoolTimeHour = 24;
    public int ResetQuestLimitDay = 7;
    public string rateStoreUrl = "";
    public string crossPromotionStoreUrl = "";
    public string rateCsUrl = "";
    public int rateRewardFreeCoin = 50;
    public int sequenceWinCountForReducingMove = 3;
    public int SessionTimeMinute = 30;

    /// <summary>
    /// Levels above this are locked while the limit itself is not: LockedEpisodeNum episodes times
    /// the normal levels per episode.
    /// </summary>
    public static int GetLimitLevel()
    {
        return LockedEpisodeNum * MapData.LEVEL_NORMAL_COUNT_PER_EPISODE;
    }

    public static bool IsLockedLevel(int level)
    {
        return level > GetLimitLevel();
    }

    public static bool IsGameBuff(ServerItemIndex itemIndex)
    {
        // Relies on enum order: every index from BuffCandyBomb to BuffMoveP1, both ends included,
        // counts as a buff.
        return itemIndex >= ServerItemIndex.BuffCandyBomb && itemIndex <= ServerItemIndex.BuffMoveP1;
    }

    /// <summary>
    /// No server index is listed twice, so the reverse lookup below finds at most one booster.
    /// </summary>
    static readonly Dictionary<Booster.BoosterType, ServerItemIndex> boosterItems = new Dictionary<Booster.BoosterType, ServerItemIndex>
    {
        { Booster.BoosterType.Hammer, ServerItemIndex.BoosterHammer },
        { Booster.BoosterType.CandyPack, ServerItemIndex.BoosterCandyPack },
        { Booster.BoosterType.CandyCrane, ServerItemIndex.BoosterCrane },
        { Booster.BoosterType.Shuffle, ServerItemIndex.BoosterShuffle },
        { Booster.BoosterType.PlayWithItem, ServerItemIndex.BoosterCandySpecial },
        { Booster.BoosterType.PrePlusMove, ServerItemIndex.PreBoosterPlusMove },
        { Booster.BoosterType.PreWhiteCandy, ServerItemIndex.PreBoosterWhiteCandy },
        { Booster.BoosterType.PreCandyPack, ServerItemIndex.PreBoosterCandyPack },
        { Booster.BoosterType.PrePlusMove4, ServerItemIndex.PreBoosterPlus4Move },
        { Booster.BoosterType.PrePlusMove5, ServerItemIndex.PreBoosterPlus5Move },
        { Booster.BoosterType.PrePlusMove6, ServerItemIndex.PreBoosterPlus6Move },
        { Booster.BoosterType.PrePlusMove7, ServerItemIndex.PreBoosterPlus7Move },
    };

    public static Booster.BoosterType GetBoosterTypeFromServerItemIndex(ServerItemIndex itemIndex)
    {
        // Linear reverse lookup over the map; an index not in it gives NONE.
        foreach (KeyValuePair<Booster.BoosterType, ServerItemIndex> pair in boosterItems)
        {
            if (pair.Value == itemIndex)
            {
                return pair.Key;
            }
        }
        return Booster.BoosterType.NONE;
    }

    public int GetBoosterItemIndex(Booster.BoosterType type)
    {
        ServerItemIndex itemIndex;
        // A booster not in the map gives ServerItemIndex.None as an int.
        return boosterItems.TryGetValue(type, out itemIndex) ? (int)itemIndex : (int)ServerItemIndex.None;
    }

    /// <summary>The shop entry that sells the booster; null when the shop has none.</summary>
    public PacketDataSpecItemData GetBoosterItemShopData(Booster.BoosterType type)
    {
        int itemIndex = GetBoosterItemIndex(type);
        // The shop is keyed by iid_seq, not iid, so the item is found by scanning; the first match
        // in enumeration order wins.
        foreach (PacketDataSpecItemData item in m_dicTableItemShop.Values)
        {
            if (item.iid == itemIndex)
            {
                return item;
            }
        }
        return null;
    }

    public int GetBoosterUnlockLevel(Booster.BoosterType type)
    {
        PacketDataSpecItemData item = GetBoosterItemShopData(type);
        // 0 when the shop has no entry for the booster.
        return item != null ? item.unlock_level : 0;
    }

    /// <summary>The dollar price of the coin product, rounded to whole dollars; 0 when the table has no such product.</summary>
    public int GetCoinPriceDollar(int lid)
    {
        PacketDataSpecCoin coin;
        // Mathf.RoundToInt rounds to the nearest whole number, e.g. 4.99 gives 5 and 0.99 gives 1.
        return m_dicTableCoin.TryGetValue(lid, out coin) ? Mathf.RoundToInt(coin.price) : 0;
    }

    public PacketDataSpecPackage GetPackageData(int packageIndex)
    {
        PacketDataSpecPackage package;
        // null for an unknown index; GetSubscriptionData below follows the same rule.
        return m_dicTablePackage.TryGetValue(packageIndex, out package) ? package : null;
    }

    public PacketDataSpecSubscription GetSubscriptionData(int subscriptionIndex)
    {
        PacketDataSpecSubscription subscription;
        return m_dicTableSubscription.TryGetValue(subscriptionIndex, out subscription) ? subscription : null;
    }

    public List<PacketDataSpecSubscriptionItemList> GetUserSubscriptionRewardList()
    {
        // Returns the field's own list, not a copy, so a caller's changes show in the table.
        return m_listUserSubscriptionReward;
    }

    public List<PacketDataSpecLeagueReward> GetLeagueRewardList(int league)
    {
        // A new list of every reward row for that league, in table order; empty when none match.
        return m_listLeagueReward.FindAll(reward => reward.league == league);
    }

    public TreeObjectSpecData GetCurrentTreeData()
    {
        // Delegates to PlayerDataManager; this class holds the tree specs but not which tree is
        // current.
        return MonoSingleton<PlayerDataManager>.Instance.GetCurrentTreeData();
    }

    /// <summary>The step the current tree is growing, counted from 0: depth 1 is step 0.</summary>
    public int GetCurrentGrowingStepZeroBased()
    {
        // Clamped at 0, so depth 0 also gives 0; depth 3 gives 2.
        return Mathf.Max(0, MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1);
    }

    /// <summary>The season event that is running now: the one whose end time is still ahead; null when none is.</summary>
    public PacketDataEvent GetCurrentSeaonEventData()
    {
        int now = Utils.ConvertToTimestamp(DateTime.UtcNow);
        foreach (PacketDataEvent data in m_dicTableEvent.Values)
        {
            // Only the end time is checked, not a start, and events with no event_info are
            // skipped; with several still open, whichever the dictionary yields first is returned.
            if (data.event_info != null && data.event_info.end_time > now)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>The type of the running season event (2 Christmas, 4 Valentine, 5 to 9 the common events); -1 when none runs.</summary>
    public int GetCurrentSeaonEventDataIndex()
    {
        PacketDataEvent data = GetCurrentSeaonEventData();
        return data != null ? data.event_type : -1;
    }

    public int GetDailyRewardBuffCountFromIID(int iid)
    {
        // First row whose item_idx matches; 0 when none does, so an unknown item reads as no
        // reward.
        foreach (PacketDataTableDailyReward reward in m_dicTableDailyReward.Values)
        {
            if (reward.item_idx == iid)
            {
                return reward.reward_count;
            }
        }
        return 0;
    }

    public int GetDailySpinRewardBuffCountFromIID(int rid)
    {
        // Same rule keyed by rid: first match, otherwise 0.
        foreach (PacketDataTableDailySpinReward reward in m_dicTableDailySpinReward.Values)
        {
            if (reward.rid == rid)
            {
                return reward.reward_count;
            }
        }
        return 0;
    }

    /// <summary>The text of a language key; the key itself when the table lacks it.</summary>
    public string GetLangValue(string key)
    {
        string value;
        // A missing key shows as the key text itself, so before the tables load the screen still
        // shows something.
        return m_dicLang.TryGetValue(key, out value) ? value : key;
    }

    /// <summary>The text of a language key with {0}, {1}, ... filled from the values.</summary>
    public string GetLangValueParam(string key, params object[] values)
    {
        try
        {
            // Example: "Win {0} coins" with 50 gives "Win 50 coins". string.Format throws
            // FormatException on malformed braces or a placeholder past the values given, such as
            // "{1}" with one value; the unfilled text is returned then.
            return string.Format(GetLangValue(key), values);
        }
        catch (FormatException)
        {
            return GetLangValue(key);
        }
    }

    public void SetLangValue(Text text, string key)
    {
        // The font is set first; the text is assigned even when no localized font exists.
        SetFont(text);
        text.text = GetLangValue(key);
    }

    public void SetLangValueParam(Text text, string key, params object[] values)
    {
        SetFont(text);
        text.text = GetLangValueParam(key, values);
    }

    public void SetFont(Text text)
    {
        Font font = MonoSingleton<UIManager>.Instance.GetLocalizeFont();
        // Font is a Unity object, so the test fails for a null or destroyed font and the Text
        // keeps its current one.
        if (font)
        {
            text.font = font;
        }
    }

    /// <summary>Applies the server's options and keeps them for the next start.</summary>
    public void UpdateRealTimeOptionTable(PacketDataGameInfoSubSpec spec, bool isLocal)
    {
        // No spec or no option list leaves every field and the saved options unchanged.
        if (spec == null || spec.tail_option == null)
        {
            return;
        }
        foreach (PacketDataOption option in spec.tail_option)
        {
            // Each option goes to this table's field of that name and also to the ad network
            // manager, which receives ids this class has no field for as well.
            SetOption(option.option_id, option.option_value);
            MonoSingleton<AdNetworkManager>.Instance.SetServerOption(option.option_id, option.option_value);
        }
        // Options replayed from PlayerPrefs come with isLocal true, so they are not written back;
        // server options overwrite the saved set whole.
        if (!isLocal)
        {
            PlayerPrefs.SetString(SpecOptionKey, JsonWriter.Serialize(spec.tail_option));
        }
    }

    /// <summary>Applies the options kept from the last start.</summary>
    public void LoadTableSpecOption()
    {
        string saved = PlayerPrefs.GetString(SpecOptionKey, string.Empty);
        if (!string.IsNullOrEmpty(saved))
        {
            // An empty or absent saved string applies nothing; the saved array is wrapped in a new
            // spec so it takes the same path as server options.
            UpdateRealTimeOptionTable(new PacketDataGameInfoSubSpec { tail_option = JsonReader.Deserialize<PacketDataOption[]>(saved) }, true);
        }
    }

    void SetOption(string id, string value)
    {
        // Matches public fields, instance or static, by name ignoring case; e.g. option id
        // "enablestepspin" sets enableStepSpin.
        FieldInfo field = GetType().GetField(id, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase);
        // Unknown names, consts and readonly fields are skipped silently.
        if (field == null || field.IsLiteral || field.IsInitOnly)
        {
            return;
        }
        try
        {
            if (field.FieldType == typeof(bool))
            {
                field.SetValue(this, value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // Other types go through Convert.ChangeType with invariant culture, so "25" sets
                // leagueStartLevel to 25 and string fields take the text as is; only
                // FormatException is caught, so an overflowing or unconvertible value throws out
                // of SetOption.
                field.SetValue(this, Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        catch (FormatException)
        {
            // A badly formatted value leaves the field at its previous value.
            Debug.Log("ServerDataTable: option " + id + " has a bad value " + value);
        }
    }

    /// <summary>Reads the spec tables from the copy in the persistent data folder, if there is one.</summary>
    public IEnumerator LoadTableFromLocalFile()
    {
        string path = Path.Combine(Application.persistentDataPath, SpecTableFileName);
        // With no downloaded copy the tables stay as they were.
        if (File.Exists(path))
        {
            SetSpecTable(File.ReadAllText(path));
        }
        // The work above runs synchronously; the coroutine form only lets callers yield on it.
        yield break;
    }

    public void SetSpecTable(string json)
    {
        SpecTable table = JsonReader.Deserialize<SpecTable>(json);
        // Each assignment builds a new dictionary, so a row left out of the new spec disappears.
        m_dicTableCoin = ToDictionary(table.coin, coin => coin.lid);
        m_dicTableItemShop = ToDictionary(table.item_shop, item => item.iid_seq);
        m_dicTablePackage = ToDictionary(table.package, package => package.sp_idx);
        m_dicTableSubscription = ToDictionary(table.subscription, subscription => subscription.ss_idx);
        m_dicTableQuest = ToDictionary(table.quest, quest => quest.id);
        foreach (PacketDataSpecQuest quest in m_dicTableQuest.Values)
        {
            // questType is derived here by casting the numeric kind, so only quests loaded through
            // this method have it set.
            quest.questType = (QuestType)quest.kind;
        }
        m_dicTableStepSpinReward = ToDictionary(table.step_spin_reward, reward => reward.rid);
        // A null array becomes an empty list, so GetLeagueRewardList never sees null.
        m_listLeagueReward = new List<PacketDataSpecLeagueReward>(table.league_reward ?? new PacketDataSpecLeagueReward[0]);
        // Replaced, not merged: a spec without lang empties it, and GetLangValue then returns
        // keys.
        m_dicLang = table.lang ?? new Dictionary<string, string>();
        // The tree table alone is cleared in place rather than replaced.
        m_dicTableTree.Clear();
        if (table.tree != null)
        {
            foreach (PacketDataSpecTree row in table.tree)
            {
                if (!m_dicTableTree.ContainsKey(row.tree_code))
                {
                    // One entry per distinct tree_code, created at its first row; each
                    // TreeObjectSpecData gets the full row array along with its code.
                    m_dicTableTree.Add(row.tree_code, new TreeObjectSpecData(row.tree_code, table.tree));
                }
            }
        }
    }

    static Dictionary<int, T> ToDictionary<T>(T[] rows, Func<T, int> key)
    {
        Dictionary<int, T> result = new Dictionary<int, T>();
        // A null array gives an empty dictionary.
        if (rows != null)
        {
            foreach (T row in rows)
            {
                // The indexer rather than Add, so a repeated id keeps the later row instead of
                // throwing.
                result[key(row)] = row;
            }
        }
        return result;
    }
}
