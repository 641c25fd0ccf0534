// The game server stand-in's message center: each player's inbox (what other players sent: lives,
// life and key requests, keys, help requests and the lives a help earned) and the customer-service
// rewards that ServerData.json's cs_rewards gives each player. Taking a message removes it and
// grants what it carries; keys are kept as the player's bonus-level keys.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public JArray csRewards;
    public readonly JArray bonusKeys = new JArray();
    /// <summary>The friend and level of the help level being played.</summary>
    public string helpingFriend;
}

public partial class GameServer
{
    JArray CsRewardsOf(Player p)
    {
        if (p.csRewards == null)
            p.csRewards = new JArray(data["cs_rewards"].Select((r, i) => new JObject { ["idx"] = r["idx"], ["value"] = r["value"], ["mid"] = i + 1 }));
        return p.csRewards;
    }

    /// <summary>The inbox: friends' messages grouped by kind with their senders, help requests one by one, and the service rewards.</summary>
    JObject MessageCenter(Player p, JObject req)
    {
        JArray msg = new JArray(p.inbox.Where(m => !IsHelpRequest(m))
            .GroupBy(m => (string)m["type"] + "/" + (string)m["action"])
            .Select(g => new JObject { [(string)g.First()["type"]] = new JObject { ["type"] = g.First()["type"], ["action"] = g.First()["action"], ["send_uid"] = new JArray(g.Select(m => m["from"]).Distinct()) } }));
        JArray help = new JArray(p.inbox.Where(IsHelpRequest)
            .Select(m => new JObject { ["type"] = "level", ["action"] = "req", ["send_uid"] = m["from"], ["help"] = new JObject { ["gid"] = m["gid"], ["expire"] = m["expire"] } }));
        JArray cs = new JArray(CsRewardsOf(p).Select(r => new JObject { ["type"] = "cs", ["action"] = "rwd", ["send_uid"] = "cs", ["send_date"] = "", ["reward"] = r.DeepClone() }));
        JObject result = Success();
        result["msg"] = msg;
        result["help"] = new JObject { ["level"] = help };
        result["cs"] = new JObject { ["rwd"] = cs };
        return Reply("m_MESSAGE_CENTER", result);
    }

    static bool IsHelpRequest(JObject m)
    {
        return (string)m["type"] == "level" && (string)m["action"] == "req";
    }

    /// <summary>Removes the messages of a kind (type and action) from the senders that s_uid lists; returns the senders found.</summary>
    static List<string> TakeMessages(Player p, string type, string action, string senders)
    {
        HashSet<string> from = new HashSet<string>((senders ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
        List<JObject> taken = p.inbox.Where(m => (string)m["type"] == type && (string)m["action"] == action && from.Contains((string)m["from"])).ToList();
        taken.ForEach(m => p.inbox.Remove(m));
        return taken.Select(m => (string)m["from"]).ToList();
    }

    /// <summary>
    /// Takes gifts: a service reward by its mid (granted here), or the lives of the senders that
    /// s_uid lists (rev: the lives they sent; rwd: the lives their help earned), which the client adds.
    /// </summary>
    JObject GiftGet(Player p, JObject req)
    {
        string type = (string)req["send_type"], action = (string)req["action_type"];
        JObject result;
        if (type == "cs")
        {
            JToken reward = CsRewardsOf(p).FirstOrDefault(r => (int)r["mid"] == (int?)req["mid"]);
            if (reward == null) return Reply("m_GIFT_GET", Fail(13));
            reward.Remove();
            Grant(p, (int)reward["idx"], (int)reward["value"]);
            result = Success();
            result["s_uid"] = "cs";
        }
        else
        {
            List<string> from = TakeMessages(p, type, action == "rev" ? "send" : action, (string)req["s_uid"]);
            if (from.Count == 0) return Reply("m_GIFT_GET", Fail(13));
            result = Success();
            result["s_uid"] = string.Join(",", from);
        }
        result["type"] = action + "_" + type;
        result["myinfo"] = MyInfo(p);
        return Reply("m_GIFT_GET", result);
    }

    /// <summary>Takes the keys that the senders sent (rev) or earned for the player (rwd): one key for the player's episode each.</summary>
    JObject KeyGet(Player p, JObject req)
    {
        List<string> from = TakeMessages(p, "key", (string)req["action_type"] == "rwd" ? "rwd" : "send", (string)req["s_uid"]);
        return from.Count == 0 ? Reply("m_KEY_GET", Fail(13)) : GiveKeys(p, from);
    }

    /// <summary>Gives the player a key for its episode from each sender; the reply holds all its keys.</summary>
    JObject GiveKeys(Player p, IEnumerable<string> senders)
    {
        foreach (string uid in senders) p.bonusKeys.Add(new JObject { ["bid"] = (p.gid - 1) / 15 + 1, ["s_uid"] = uid });
        JObject result = Success();
        result["type"] = "key";
        result["bonus_key"] = p.bonusKeys.DeepClone();
        result["myinfo"] = MyInfo(p);
        return Reply("m_KEY_GET", result);
    }

    /// <summary>Sends a key to each friend of s_uid (or asks them for one, action req), answering their requests.</summary>
    JObject KeySend(Player p, JObject req)
    {
        return SendToFriends(p, req, "m_KEY_SEND", null);
    }

    /// <summary>Asks the friends of s_uid for help on a level; the request lasts a day.</summary>
    JObject HelpLevelSend(Player p, JObject req)
    {
        return SendToFriends(p, req, "m_LEVEL_SEND", new JObject { ["gid"] = req["gid"], ["expire"] = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds() });
    }

    /// <summary>Removes a friend's help request.</summary>
    JObject HelpLevelDelete(Player p, JObject req)
    {
        bool found = TakeHelpRequest(p, (string)req["s_uid"], (int)req["gid"]);
        JObject result = found ? Success() : Fail(13);
        result["type"] = "level";
        return Reply("m_LEVEL_DEL", result);
    }

    static JObject HelpRequest(Player p, string friend, int gid)
    {
        return p.inbox.FirstOrDefault(m => IsHelpRequest(m) && (string)m["from"] == friend && (int)m["gid"] == gid);
    }

    static bool TakeHelpRequest(Player p, string friend, int gid)
    {
        JObject m = HelpRequest(p, friend, gid);
        return m != null && p.inbox.Remove(m);
    }

    /// <summary>Starts a friend's level to help: the friend must have asked for it, and the player must have reached it.</summary>
    JObject HelpGameStart(Player p, JObject req)
    {
        int gid = (int)req["gid"];
        string friend = (string)req["f_uid"];
        if (gid > p.gid || HelpRequest(p, friend, gid) == null)
            return Reply("m_GAME_HELP_START", Fail(14));
        p.helpingFriend = friend;
        return StartLevel(p, gid, "m_GAME_HELP_START");
    }

    /// <summary>A help level cleared: the help request is done, and the friend gets a life for it.</summary>
    void HelpLevelCleared(Player p, int gid)
    {
        Player friend = p.helpingFriend == null ? null : FindPlayer(p.helpingFriend);
        if (friend != null && TakeHelpRequest(p, p.helpingFriend, gid))
            lock (friend) friend.inbox.Add(new JObject { ["type"] = "level", ["action"] = "rwd", ["from"] = Id(p) });
    }
}
