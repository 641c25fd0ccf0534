// The game server stand-in's friends: lovely friends between the players it knows (suggestions,
// requests, accepts and confirms), Facebook friends (the Facebook stand-in's access token names
// its test user; the test users that sign in are each other's friends) and the lives they send,
// which land in the receiver's inbox. friends in ServerData.json gives the friend cap and the
// guests' names.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public string fbId;
    public int neighborOg;
    public readonly HashSet<string> lovelyFriends = new HashSet<string>();
    /// <summary>The players that asked this one to be friends.</summary>
    public readonly HashSet<string> requestsFrom = new HashSet<string>();
    /// <summary>The players that accepted this one's request, which it has not confirmed yet.</summary>
    public readonly HashSet<string> confirms = new HashSet<string>();
    public readonly Dictionary<string, DateTime> lifeSentAt = new Dictionary<string, DateTime>();
    /// <summary>The messages others sent: type (life, rlife, key, level), action (send, req, rwd) and from (the sender's id).</summary>
    public readonly List<JObject> inbox = new List<JObject>();
}

public partial class GameServer
{
    const string StandInTokenPrefix = "standin-token-";

    int FriendMax => (int)data["friends"]["max_count"];

    JObject GuestInfo(Player p)
    {
        JArray names = (JArray)data["friends"]["guest_names"];
        int no = int.Parse(p.uid.Substring(1)) % names.Count;
        return new JObject { ["name"] = names[no], ["name_no"] = no, ["result"] = "success", ["error"] = 0 };
    }

    /// <summary>The player of a server uid or of a Facebook id.</summary>
    Player FindPlayer(string id)
    {
        return players.Values.FirstOrDefault(o => o.uid == id || (o.fbId != null && o.fbId == id));
    }

    /// <summary>The id other players know the player by: its Facebook id once signed in, else its uid.</summary>
    static string Id(Player o)
    {
        return o.fbId ?? o.uid;
    }

    /// <summary>Whether a life went from p to o within the day.</summary>
    static bool LifeSentToday(Player p, Player o)
    {
        return p.lifeSentAt.TryGetValue(o.uid, out DateTime at) && DateTime.UtcNow - at < TimeSpan.FromDays(1);
    }

    JObject FriendRow(Player me, Player o, int status)
    {
        JObject guest = GuestInfo(o);
        return new JObject
        {
            ["uid"] = Id(o), ["name"] = guest["name"], ["name_no"] = guest["name_no"], ["desc_no"] = 0, ["desc"] = "",
            ["status"] = status, ["login_type"] = o.fbId == null ? 0 : 1, ["gid"] = o.gid, ["star_point"] = o.starPoint,
            ["life_req_time"] = 0, ["life_send_time"] = 0, ["rlife_send_time"] = LifeSentToday(me, o) ? 1 : 0,
        };
    }

    /// <summary>The players who agreed to lovely friends and are neither friends nor asked either way.</summary>
    JArray Suggestions(Player p)
    {
        return new JArray(players.Values.Where(o => o != p && (int)o.extra["is_agree_friend"] > 0 && !p.lovelyFriends.Contains(o.uid)
            && !o.requestsFrom.Contains(p.uid) && !p.requestsFrom.Contains(o.uid)).OrderBy(o => o.uid).Select(o => FriendRow(p, o, 0)));
    }

    /// <summary>The rows of the players that the uids name, in one status.</summary>
    IEnumerable<JObject> FriendRows(Player p, IEnumerable<string> uids, int status)
    {
        return uids.Select(FindPlayer).Where(o => o != null).Select(o => FriendRow(p, o, status));
    }

    JArray LovelyFriendRows(Player p)
    {
        return new JArray(FriendRows(p, p.lovelyFriends, 3));
    }

    JObject FriendCounts(Player p, JObject result)
    {
        result["friend_max_count"] = FriendMax;
        result["friend_count"] = p.lovelyFriends.Count;
        result["friend_accept_count"] = p.requestsFrom.Count + p.confirms.Count;
        result["myinfo"] = MyInfo(p);
        return result;
    }

    /// <summary>r_type 0: suggestions; 1: the requests to accept (status 1) and the accepts to confirm (status 2); 2: the friends (status 3).</summary>
    JObject FriendList(Player p, JObject req)
    {
        int type = (int)req["r_type"];
        JArray list = type == 0 ? Suggestions(p)
            : type == 1 ? new JArray(FriendRows(p, p.requestsFrom, 1).Concat(FriendRows(p, p.confirms, 2)))
            : LovelyFriendRows(p);
        JObject result = Success();
        result["friend_list"] = list;
        return Reply("m_META_FRIEND_LIST", FriendCounts(p, result));
    }

    /// <summary>type 0 asks the friend, 1 accepts the friend's request (the friend is then to confirm), 2 confirms the friend's accept.</summary>
    JObject FriendStatus(Player p, JObject req)
    {
        Player o = FindPlayer((string)req["friend_uid"]);
        int type = (int)req["type"];
        bool done = false;
        if (o != null && o != p)
        {
            lock (o)
            {
                if (type == 0 && !p.lovelyFriends.Contains(o.uid) && p.lovelyFriends.Count < FriendMax) done = o.requestsFrom.Add(p.uid);
                else if (type == 1 && p.lovelyFriends.Count < FriendMax && o.lovelyFriends.Count < FriendMax && p.requestsFrom.Remove(o.uid))
                {
                    p.lovelyFriends.Add(o.uid);
                    o.lovelyFriends.Add(p.uid);
                    done = o.confirms.Add(p.uid);
                }
                else if (type == 2) done = p.confirms.Remove(o.uid);
            }
        }
        if (done && type != 2) p.lovelyFriendActionCount++;
        JObject result = done ? Success() : Fail(10);
        result["lovely_friend_action_count"] = p.lovelyFriendActionCount;
        return Reply("m_META_FRIEND_STATUS", FriendCounts(p, result));
    }

    JObject FriendPermission(Player p, JObject req)
    {
        p.extra["is_agree_friend"] = (int)req["is_agree_friend"];
        JObject result = Success();
        result["user_extra"] = p.extra.DeepClone();
        return Reply("m_SET_USER_EXTRA_INFO", result);
    }

    /// <summary>Links the Facebook test user that the access token names to the player.</summary>
    JObject FacebookLogin(Player p, JObject req)
    {
        string token = (string)req["access_token"] ?? "";
        if (!token.StartsWith(StandInTokenPrefix)) return Reply("m_FB_LOGIN", Fail(11));
        p.fbId = token.Substring(StandInTokenPrefix.Length);
        JObject result = Success();
        result["app_event"] = new JObject { ["fb_login_reward"] = 0, ["fb_play"] = 1, ["pay"] = p.payCount, ["player"] = 1, ["type"] = 0 };
        return Reply("m_FB_LOGIN", result);
    }

    /// <summary>The players of the Facebook ids that app_users lists, with their progress.</summary>
    JArray AppFriends(Player p, JObject req)
    {
        return new JArray(((string)req["app_users"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(FindPlayer)
            .Where(o => o != null && o != p && o.fbId != null)
            .Select(o => new JObject { ["uid"] = o.fbId, ["fb_fname"] = "", ["gid"] = o.gid, ["star_point"] = o.starPoint, ["life_req_time"] = 0, ["life_send_time"] = 0, ["rlife_send_time"] = LifeSentToday(p, o) ? 1 : 0 }));
    }

    /// <summary>Sends a life (action send) or asks for one (action req) to each friend of s_uid.</summary>
    JObject GiftSend(Player p, JObject req)
    {
        return SendToFriends(p, req, "m_GIFT_SEND", null);
    }

    /// <summary>
    /// Puts a message of send_type and action_type (with the fields of extra) in the inbox of each
    /// friend of s_uid, a server uid or a Facebook id; a sent item answers the friend's request for
    /// it, and a life goes to a friend once a day.
    /// </summary>
    JObject SendToFriends(Player p, JObject req, string replyName, JObject extra)
    {
        string action = (string)req["action_type"], type = (string)req["send_type"];
        bool isLife = type == "life" || type == "rlife";
        JArray sent = new JArray();
        foreach (string id in ((string)req["s_uid"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            Player o = FindPlayer(id);
            if (o == null || o == p || (action == "send" && isLife && LifeSentToday(p, o))) continue;
            if (action == "send")
            {
                if (isLife) p.lifeSentAt[o.uid] = DateTime.UtcNow;
                TakeMessages(p, type, "req", id);
            }
            JObject message = new JObject { ["type"] = type, ["action"] = action, ["from"] = Id(p) };
            if (extra != null) message.Merge(extra);
            lock (o) o.inbox.Add(message);
            sent.Add(id);
        }
        JObject result = sent.Count > 0 ? Success() : Fail(12);
        result["s_uid"] = sent;
        result["type"] = type;
        return Reply(replyName, result);
    }

    /// <summary>The Facebook friends that play.</summary>
    int NeighborCount(Player p)
    {
        return p.fbId == null ? 0 : players.Values.Count(o => o != p && o.fbId != null);
    }

    /// <summary>The neighbors passed on the map (open graph): the Facebook friends whose level is below the player's; user info tells the count of the last check.</summary>
    JObject OpenGraphFriends(Player p, JObject req)
    {
        p.neighborOg = p.fbId == null ? 0 : players.Values.Count(o => o != p && o.fbId != null && o.gid < p.gid);
        JObject result = Success();
        result["neighbor_og"] = p.neighborOg;
        return Reply("m_OG_FRIENDS", result);
    }
}
