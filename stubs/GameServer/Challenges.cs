// The game server stand-in's challenges: the one-coin challenge (its levels, fee, period and
// rewards are the one_coin entry of ServerData.json; the middle and final rewards are granted once
// as its levels are cleared), the daily bonus level (one a day) and the Amazon challenge (its
// missions are checked against what the player did here, and each reward is granted once while
// its stock lasts).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public bool occMiddleRewarded;
    public bool occFinalRewarded;
    public DateTime dailyBonusDate;
    public bool dailyBonusCleared;
    public readonly HashSet<string> amazonRewarded = new HashSet<string>();
    /// <summary>Whether the player first saw the Amazon challenge before reaching its new-player level.</summary>
    public bool? amazonNewMember;
}

public partial class GameServer
{
    JObject OneCoin { get { return (JObject)data["one_coin"]; } }

    int[] OccGids { get { return ((string)OneCoin["gids"]).Split(',').Select(int.Parse).ToArray(); } }

    int SecondsLeft(int days) { return Math.Max(0, (int)(eventStart.AddDays(days) - DateTime.UtcNow).TotalSeconds); }

    /// <summary>The challenge's info; with a gid, the start of that challenge level.</summary>
    JObject OneCoinStart(Player p, JObject req)
    {
        int gid = (int)req["gid"];
        if (gid != 0)
        {
            if (!OccGids.Contains(gid) || (int)req["oid"] != (int)OneCoin["oid"]) return Reply("m_GAME_ONECOIN_START", Fail(2));
            p.playingGid = gid;
        }
        JObject result = Success();
        foreach (JProperty field in OneCoin.Properties().Where(f => f.Name != "days")) result[field.Name] = field.Value.DeepClone();
        result["remain_time"] = SecondsLeft((int)OneCoin["days"]);
        return Reply("m_GAME_ONECOIN_START", result);
    }

    /// <summary>A cleared challenge level: the middle level's reward and the last level's rewards, each once.</summary>
    void OneCoinLevelCleared(Player p, int gid)
    {
        int level = Array.IndexOf(OccGids, gid) + 1;
        if (level == (int)data["options"]["OCCMidRewardLevel"] && !p.occMiddleRewarded)
        {
            p.occMiddleRewarded = true;
            GrantEventItem(p, (int)OneCoin["middle_reward_kind"], (int)OneCoin["middle_reward_count"]);
        }
        if (level == OccGids.Length && !p.occFinalRewarded)
        {
            p.occFinalRewarded = true;
            for (int i = 1; i <= 4; i++)
                if ((int?)OneCoin["reward_kind_" + i] > 0) GrantEventItem(p, (int)OneCoin["reward_kind_" + i], (int)OneCoin["reward_count_" + i]);
        }
    }

    /// <summary>The day's bonus level (a gid of the week's bonus levels), once a day.</summary>
    JObject DailyBonusStart(Player p, JObject req)
    {
        int gid = (int)req["gid"];
        if (gid < 100000 || gid > 100006 || p.dailyBonusDate == DateTime.UtcNow.Date) return Reply("m_GAME_DAILY_BONUS_START", Fail(12));
        p.dailyBonusDate = DateTime.UtcNow.Date;
        return StartLevel(p, gid, "m_GAME_DAILY_BONUS_START");
    }

    JObject DailyBonusEnd(Player p, JObject req)
    {
        p.dailyBonusCleared |= (int)req["result"] == 1 && (int)req["gid"] == p.playingGid;
        return EndLevel(p, req, "m_GAME_DAILY_BONUS_END");
    }

    JObject Amazon { get { return (JObject)data["amazon"]; } }

    /// <summary>Whether the player has done what the mission asks, by what this server saw.</summary>
    bool AmazonMissionDone(Player p, string mission)
    {
        switch (mission)
        {
            case "newplayer": return p.gid > (int)Amazon["newplayer_level"];
            case "dailybonuslevel": return p.dailyBonusCleared;
            case "candyhouse": return p.occFinalRewarded;
            default: return false;
        }
    }

    JObject AmazonInfo(Player p, JObject req)
    {
        JObject result = Success();
        p.amazonNewMember = p.amazonNewMember ?? p.gid <= (int)Amazon["newplayer_level"];
        result["is_new_member"] = p.amazonNewMember == true ? 1 : 0;
        result["remain_time"] = SecondsLeft((int)Amazon["days"]);
        foreach (JProperty mission in ((JObject)Amazon["missions"]).Properties())
        {
            result["is_reward_" + mission.Name] = p.amazonRewarded.Contains(mission.Name) ? 1 : 0;
            result[mission.Name + "_count"] = mission.Value["count"];
        }
        return Reply("m_AMAZON_EVENT_INFO", result);
    }

    /// <summary>A mission's reward: once, when the mission is done, while the event runs and its stock lasts.</summary>
    JObject AmazonReward(Player p, JObject req)
    {
        string mission = (string)req["moment_id"];
        JToken entry = Amazon["missions"][mission];
        if (entry == null || SecondsLeft((int)Amazon["days"]) == 0 || (int)entry["count"] <= 0 || !AmazonMissionDone(p, mission) || !p.amazonRewarded.Add(mission))
            return Reply("m_AMAZON_EVENT_REWARD", Fail(18));
        entry["count"] = (int)entry["count"] - 1;
        JObject result = Success();
        result["reward_notification_url"] = entry["url"];
        return Reply("m_AMAZON_EVENT_REWARD", result);
    }
}
