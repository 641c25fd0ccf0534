/*
 * Fills analytics parameter dictionaries and turns reward items into logged labels.
 * SetCommonParamList loops over the requested kinds and hands each one to SetParam, and
 * level-bound kinds to SetParamIncGID. Those two read the live player singleton, Unity's clock,
 * stored preferences and AppEventManager.m_TempBox, and write one entry keyed by the enum member's
 * name. Values are read at the moment of the call, so a balance reported as "before event" is
 * whatever the player holds when the dictionary is built. The reward helpers map server item
 * indices and booster types to upper-case names, and GetServerItemRewardTypeSpecific adds an
 * amount or a number of minutes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Computes the common parameters of the analytics events from the player's state, and the names
/// under which items and boosters are logged.
/// </summary>
public class AppEventCommonParameters
{
    public static string adNetworkName = "Organic";
    public static string adCampaignName = string.Empty;

    /// <summary>
    /// Entries are written with the indexer, so a kind listed twice, or a key already in param, is
    /// simply overwritten. An empty array leaves param unchanged.
    /// </summary>
    public static void SetCommonParamList(Dictionary<string, object> param, AppEventCommonParam.ParamType[] paramTypes)
    {
        foreach (AppEventCommonParam.ParamType type in paramTypes)
        {
            SetParam(param, type);
        }
    }

    /// <summary>
    /// The plain kinds are written first. Then each level-bound kind is computed for the same gid.
    /// </summary>
    public static void SetCommonParamList(Dictionary<string, object> param, AppEventCommonParam.ParamType[] paramTypes, AppEventCommonParam.ParamTypeIncGID[] gidParamTypes, int gid)
    {
        SetCommonParamList(param, paramTypes);
        foreach (AppEventCommonParam.ParamTypeIncGID type in gidParamTypes)
        {
            SetParamIncGID(param, type, gid);
        }
    }

    public static void SetParam(Dictionary<string, object> param, AppEventCommonParam.ParamType type)
    {
        // The singletons and the clock are read again on every call, so each value reflects the
        // state at this instant.
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        // Both calendar stamps below use UTC. The day and hour counts further down use local time
        // through DateTime.Now.
        DateTime now = DateTime.UtcNow;
        object value;
        switch (type)
        {
            case AppEventCommonParam.ParamType.PLAYER_UID: value = player.myInfo.uid; break;
            case AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE: value = player.CurrentLevelNo; break;
            case AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE: value = player.CurrentEpisode; break;
            case AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS: value = MonoSingleton<FacebookManager>.Instance.IsLogin ? "FACEBOOK" : "GUEST"; break;
            case AppEventCommonParam.ParamType.PLATFORM: value = NetCommonData.GetStoreMarket(); break;
            case AppEventCommonParam.ParamType.TIME_STAMP_DAY: value = now.ToString("yyyy-MM-dd"); break;
            case AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY: value = now.ToString("HH:mm:ss"); break;
            case AppEventCommonParam.ParamType.PLAYER_NUMBER_OF_GAME_FRIENDS: value = player.dicFriendsInfo.Count; break;
            case AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR: value = player.myInfo.pay_total; break;
            case AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY: value = GetYesOrNo(player.IsPayUser()); break;
            case AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS: value = player.LifeCount; break;
            case AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT: value = player.Coin; break;
            case AppEventCommonParam.ParamType.PLAYER_WATER_REMAINS_BEFORE_EVENT: value = player.WaterCount; break;
            case AppEventCommonParam.ParamType.PLAYER_STARCANDY_REMAINS_BEFORE_EVNET: value = player.StarCandyCount; break;
            // Seconds since the app started, truncated. For example, 125.9 s gives 125 here, and 2
            // for the minutes kind below.
            case AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS: value = (int)Time.realtimeSinceStartup; break;
            case AppEventCommonParam.ParamType.SESSION_TIME_IN_MINUTES: value = (int)(Time.realtimeSinceStartup / 60); break;
            case AppEventCommonParam.ParamType.SESSION_COUNT_PLAY: value = AppEventManager.m_TempBox.sessionGamePlayCount; break;
            case AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL: value = GetDurationAfterAccountCreated(); break;
            // Whole days, truncated toward zero: 1 day and 23 hours gives 1.
            case AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN: value = (int)(DateTime.Now - player.lastLoginDateTime).TotalDays; break;
            case AppEventCommonParam.ParamType.PLAYER_HOURS_SINCE_LAST_SESSION_END: value = GetHoursSinceLastSessionEnd(); break;
            case AppEventCommonParam.ParamType.BUFFS_APPLIED: value = GetYesOrNo(player.IsActiveGameBuff()); break;
            case AppEventCommonParam.ParamType.NUMBER_OF_ITEMS_USED: value = AppEventManager.m_TempBox.listUsedBoosterOrder.Count; break;
            case AppEventCommonParam.ParamType.PREVIOUSLY_CLEARED_COUNT: value = AppEventManager.m_TempBox.prevGameClearCount; break;
            // A kind not handled here writes nothing and leaves param unchanged.
            default: return;
        }
        // The key is the member name, e.g. PLAYER_COIN_BALANCE_BEFORE_EVENT.
        param[type.ToString()] = value;
    }

    public static void SetParamIncGID(Dictionary<string, object> param, AppEventCommonParam.ParamTypeIncGID type, int gid)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        // A level counts as cleared only when a record exists and has at least one star, so a
        // played level with no stars counts as not cleared. This is computed for every kind,
        // including those that never use it.
        bool everCleared = player.dicPlayedLevelInfo.ContainsKey(gid) && player.dicPlayedLevelInfo[gid].star_point > 0;
        object value;
        switch (type)
        {
            case AppEventCommonParam.ParamTypeIncGID.LEVEL_NUMBER: value = gid; break;
            // The stage comes from the 1-based level id. With 15 levels per episode, gid 1 to 15
            // gives 1, gid 16 gives (15/15)+1 = 2, and gid 31 gives 3.
            case AppEventCommonParam.ParamTypeIncGID.STAGE_NUMBER: value = (gid - 1) / MapData.LEVEL_NORMAL_COUNT_PER_EPISODE + 1; break;
            // The mode comes from the map loaded now, not from gid. When no map is loaded, Normal
            // is reported.
            case AppEventCommonParam.ParamTypeIncGID.LEVEL_GAME_MODE: value = MapData.main != null ? MapData.main.mapGameType.ToString() : MapGameType.Normal.ToString(); break;
            // YES only when the level has no starred record and gid is at or beyond the player's
            // current level number.
            case AppEventCommonParam.ParamTypeIncGID.IS_FIRST_CLEAR: value = GetYesOrNo(!everCleared && gid >= player.CurrentLevelNo); break;
            case AppEventCommonParam.ParamTypeIncGID.IS_THIS_LEVEL_EVER_CLEARED: value = GetYesOrNo(everCleared); break;
            default: return;
        }
        param[type.ToString()] = value;
    }

    /// <summary>Whole days since the game was first launched on this device.</summary>
    public static int GetDurationAfterAccountCreated()
    {
        // When the preference is missing, the default is the current time, so the result is 0
        // days.
        int firstLaunch = PlayerPrefs.GetInt("FirstGameLaunchTick_2", Utils.ConvertToTimestamp(DateTime.Now));
        // Integer division by the seconds in a day: a difference of 200000 seconds gives 2.
        return (int)((Utils.ConvertToTimestamp(DateTime.Now) - firstLaunch) / 86400);
    }

    static int GetHoursSinceLastSessionEnd()
    {
        DateTime end;
        // An empty or unparsable stored string gives 0. Otherwise the result is the hours since
        // that time, truncated toward zero.
        return DateTime.TryParse(PlayerDataManager.GetSessionEndDateTimeString(), out end) ? (int)(DateTime.Now - end).TotalHours : 0;
    }

    public static string GetYesOrNo(bool value)
    {
        return value ? "YES" : "NO";
    }

    /// <summary>True when the date is not today (local time).</summary>
    public static bool IsDifferentDay(DateTime date)
    {
        // Compares local calendar dates only, so 23:59 yesterday and 00:01 today count as
        // different days.
        return date.Date != DateTime.Now.Date;
    }

    public static string GetBoosterName(Booster.BoosterType type)
    {
        // For example, a member named Hammer is logged as HAMMER.
        return type.ToString().ToUpperInvariant();
    }

    public static string GetServerItemIndexName(ServerItemIndex itemIndex)
    {
        return itemIndex.ToString();
    }

    /// <summary>The kind of reward: COIN, LIFE, BOOSTER, BUFF, ...; with isDetail the booster or buff itself is named.</summary>
    public static string GetServerItemRewardType(ServerItemIndex itemIndex, bool isDetail)
    {
        // Fixed kinds are checked first and ignore isDetail. Game buffs come next, then boosters,
        // and anything else gives UNKNOWN.
        switch (itemIndex)
        {
            case ServerItemIndex.Coin: return "COIN";
            case ServerItemIndex.Life: return "LIFE";
            case ServerItemIndex.UnlimitLifeTime: return "UNLIMITED_LIFE";
            case ServerItemIndex.Water: return "WATER";
            case ServerItemIndex.StarCandy: return "STAR_CANDY";
            case ServerItemIndex.Cookie: return "COOKIE";
            case ServerItemIndex.Coupon: return "COUPON";
            case ServerItemIndex.ADFree: return "AD_FREE";
            case ServerItemIndex.RainShower: return "RAIN_SHOWER";
        }
        if (ServerDataTable.IsGameBuff(itemIndex))
        {
            // The detailed buff label drops the first four characters of the enum name,
            // upper-cases the rest and puts BUFF_ in front.
            return isDetail ? "BUFF_" + itemIndex.ToString().Substring(4).ToUpperInvariant() : "BUFF";
        }
        Booster.BoosterType booster = ServerDataTable.GetBoosterTypeFromServerItemIndex(itemIndex);
        if (booster != Booster.BoosterType.NONE)
        {
            // A detailed booster label is the booster's upper-case name. Otherwise every booster
            // is simply BOOSTER.
            return isDetail ? GetBoosterName(booster) : "BOOSTER";
        }
        return "UNKNOWN";
    }

    /// <summary>The reward with its amount, e.g. "COIN_100"; a timed reward gives its minutes, e.g. "BUFF_HBOMB_30MIN".</summary>
    public static string GetServerItemRewardTypeSpecific(ServerItemIndex itemIndex, int count, int buffTime = 0)
    {
        // The detailed label is always used here, so buffs and boosters are named individually.
        string type = GetServerItemRewardType(itemIndex, true);
        if (buffTime > 0)
        {
            // buffTime is in seconds and is cut to whole minutes: 1800 gives _30MIN and 90 gives
            // _1MIN. In this branch count is not used.
            return type + "_" + buffTime / 60 + "MIN";
        }
        // Without a buff time the amount is appended, e.g. Coin with count 100 gives COIN_100.
        return type + "_" + count;
    }
}
