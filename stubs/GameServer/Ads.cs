// The game server stand-in's rewarded ads: ads in ServerData.json gives each kind its daily cap
// (max) and reward; each player's views are counted by kind and day. The game info hands the
// client each kind's option ("ad_<kind>": on, cap, views today, reward), the coin video's reward is
// granted here, an ad spin earns the next step spin, and a free key is a bonus-level key.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public DateTime adDay;
    public readonly Dictionary<string, int> adViews = new Dictionary<string, int>();
    public int adsWatched;
    public bool spinAdWatched;
}

public partial class GameServer
{
    /// <summary>The player's views of a kind today.</summary>
    static int AdViewsToday(Player p, string kind)
    {
        if (p.adDay != DateTime.UtcNow.Date)
        {
            p.adDay = DateTime.UtcNow.Date;
            p.adViews.Clear();
        }
        p.adViews.TryGetValue(kind, out int views);
        return views;
    }

    IEnumerable<JObject> AdOptions(Player p)
    {
        return ((JObject)data["ads"]).Properties().Select(a => new JObject
        {
            ["option_id"] = "ad_" + a.Name,
            ["option_value"] = string.Join(",", 1, (int)a.Value["max"], AdViewsToday(p, a.Name), (int?)a.Value["reward"] ?? 0),
        });
    }

    /// <summary>Counts a view of the kind; false when the kind is unknown or its daily cap is reached.</summary>
    bool CountAd(Player p, string kind)
    {
        JToken option = data["ads"][kind];
        if (option == null || AdViewsToday(p, kind) >= (int)option["max"]) return false;
        p.adViews[kind] = AdViewsToday(p, kind) + 1;
        p.adsWatched++;
        return true;
    }

    /// <summary>The coin video: its reward, as the ads option of Coin gives it.</summary>
    JObject AdReward(Player p, JObject req)
    {
        if ((string)req["reward_type"] != "coin" || !CountAd(p, "Coin")) return Reply("m_AD_REWARD", Fail(15));
        Grant(p, 1, (int)data["ads"]["Coin"]["reward"]);
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_AD_REWARD", result);
    }

    /// <summary>A video of another kind was watched; a spin's earns the next step spin.</summary>
    JObject AdCheck(Player p, JObject req)
    {
        string kind = (string)req["kind"];
        if (!CountAd(p, kind)) return Reply("m_AD_CHECK", Fail(15));
        if (kind == "Spin") p.spinAdWatched = true;
        return Reply("m_AD_CHECK", Success());
    }

    /// <summary>A bonus-level key for a video.</summary>
    JObject FreeKeyGet(Player p, JObject req)
    {
        return CountAd(p, "FreeKey") ? GiveKeys(p, new[] { "ad" }) : Reply("m_KEY_GET", Fail(15));
    }
}
