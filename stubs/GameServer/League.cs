// The game server stand-in's weekly league: each player is in a league (lid 1 to 7) with the other
// players of its data file's league entry, ranked by the cookies earned this week; when the week
// (league.week_seconds) ends, the result is kept until the player takes it: the top
// rising_condition rise, the last demote_count fall, and the rank's reward of the league_reward
// table is granted once.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public int leagueId = 1;
    public int cookie;
    public DateTime weekStart;
    public int weekStartLevel;
    public JObject leagueResult;
}

public partial class GameServer
{
    JObject LeagueData { get { return (JObject)data["league"]; } }

    /// <summary>The week's members, ranked by cookies (the player before an equal other).</summary>
    List<JObject> LeagueMembers(Player p)
    {
        // The others are guests: a guest's uid is the number of its built-in profile picture.
        List<JObject> members = LeagueData["members"].Select((m, i) => new JObject { ["uid"] = (i + 1).ToString(), ["cookie"] = m["cookie"], ["is_fb_login"] = 0, ["name"] = m["name"] }).ToList();
        members.Add(new JObject { ["uid"] = p.uid, ["cookie"] = p.cookie, ["is_fb_login"] = p.fbId == null ? 0 : 1, ["name"] = "" });
        return members.OrderByDescending(m => (int)m["cookie"]).ThenBy(m => (string)m["uid"] == p.uid ? 0 : 1).ToList();
    }

    /// <summary>Starts the week on the first call, and closes it into a result once its time is up.</summary>
    void UpdateLeagueWeek(Player p)
    {
        int week = (int)LeagueData["week_seconds"];
        if (p.weekStart == default(DateTime)) { p.weekStart = DateTime.UtcNow; p.weekStartLevel = p.gid; return; }
        if (DateTime.UtcNow < p.weekStart.AddSeconds(week)) return;
        List<JObject> members = LeagueMembers(p);
        int rank = members.FindIndex(m => (string)m["uid"] == p.uid) + 1;
        int raising = rank <= (int)LeagueData["rising_condition"] && p.leagueId < 7 ? 1 : rank > members.Count - (int)LeagueData["demote_count"] && p.leagueId > 1 ? -1 : 0;
        JToken reward = data["spec"]["league_reward"].Where(r => (int)r["league"] == p.leagueId && rank <= (int)r["grade"]).OrderBy(r => (int)r["grade"]).FirstOrDefault();
        p.leagueResult = new JObject
        {
            ["status"] = 1, ["league"] = p.leagueId, ["rank"] = rank, ["start_date"] = p.weekStart.ToString("yyyy-MM-dd"),
            ["is_raising"] = raising, ["is_reward"] = reward == null ? 0 : 1, ["start_level"] = p.weekStartLevel,
            ["total_user"] = members.Count, ["demote"] = raising < 0 ? 1 : 0, ["cookie"] = p.cookie, ["reward"] = reward,
        };
        p.leagueId += raising;
        p.extra["league"] = p.leagueId;
        p.cookie = 0;
        p.weekStart = p.weekStart.AddSeconds(week * Math.Floor((DateTime.UtcNow - p.weekStart).TotalSeconds / week));
        p.weekStartLevel = p.gid;
    }

    JObject LeagueInfoOf(Player p, bool withCookies)
    {
        JObject league = new JObject
        {
            ["rewarded_later"] = 0,
            ["info"] = new JObject
            {
                ["lid"] = p.leagueId, ["user_count"] = LeagueData["members"].Count() + 1, ["start_day"] = (int)new DateTimeOffset(p.weekStart).ToUnixTimeSeconds(),
                ["rising_condition"] = LeagueData["rising_condition"], ["cookie"] = p.cookie, ["is_first"] = p.leagueResult == null ? 1 : 0,
                ["remain_time"] = Math.Max(0, (int)(p.weekStart.AddSeconds((int)LeagueData["week_seconds"]) - DateTime.UtcNow).TotalSeconds),
            },
        };
        if (withCookies) league["cookies"] = new JArray(LeagueMembers(p));
        return league;
    }

    JObject LeagueInfo(Player p, JObject req)
    {
        UpdateLeagueWeek(p);
        JObject result = Success();
        result["league"] = LeagueInfoOf(p, true);
        result["myinfo"] = MyInfo(p);
        return Reply("m_LEAGUE_INFO", result);
    }

    /// <summary>The closed week's result while it is not taken (status 1), else status 0.</summary>
    JObject LeagueResult(Player p, JObject req)
    {
        UpdateLeagueWeek(p);
        JObject item = p.leagueResult != null && (int)p.leagueResult["status"] == 1 ? (JObject)p.leagueResult.DeepClone() : new JObject { ["status"] = 0, ["league"] = p.leagueId };
        item.Remove("reward");
        item["info"] = LeagueInfoOf(p, false)["info"];
        JObject result = Success();
        result["league_result"] = item;
        return Reply("m_LEAGUE_RESULT", result);
    }

    /// <summary>Grants the closed week's reward once, as the server's table gives it for the rank.</summary>
    JObject LeagueReward(Player p, JObject req)
    {
        if (p.leagueResult == null || (int)p.leagueResult["status"] != 1) return Reply("m_LEAGUE_REWARD", Fail(13));
        p.leagueResult["status"] = 0;
        JToken reward = p.leagueResult["reward"];
        for (int i = 1; reward != null && reward.Type != JTokenType.Null && i <= 3; i++)
            if ((int?)reward["reward_kind_" + i] > 0) Grant(p, (int)reward["reward_kind_" + i], (int)reward["reward_count_" + i]);
        JObject result = Success();
        result["league_info"] = LeagueInfoOf(p, false);
        result["myinfo"] = MyInfo(p);
        return Reply("m_LEAGUE_REWARD", result);
    }

    /// <summary>Adds the cookies the player earned to this week's count.</summary>
    JObject LeagueSetCookie(Player p, JObject req)
    {
        UpdateLeagueWeek(p);
        if ((int)req["cookie"] <= 0) return Reply("m_LEAGUE_SET_COOKIE", Fail(7));
        p.cookie += (int)req["cookie"];
        return Reply("m_LEAGUE_SET_COOKIE", Success());
    }
}
