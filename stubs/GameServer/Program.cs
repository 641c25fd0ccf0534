// Stand-in for the game's server: a small HTTP program on 127.0.0.1 that answers the *.php
// endpoints that the client posts to (the request packet as JSON in the form field "data"). Each
// reply is computed from the request and the player's state, kept in memory per device; the
// spec tables, options and new-player values are read from ServerData.json beside it. The
// session's signed key is encrypted with the protocol key of GlobalSetting.json, which the client
// shares.
//   dotnet run --project stubs/GameServer -- [port]        (port 8480 by default)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public string uid;
    public string signedKey;
    public int coin;
    public int gid = 1;
    public int maxLife = 5;
    public int starPoint;
    public int playingGid;
    public readonly Dictionary<int, JObject> levels = new Dictionary<int, JObject>();
    public DateTime stepSpinReadyAt;
    public bool ratingRewarded;
    public readonly Dictionary<string, int> appEvents = new Dictionary<string, int>();
    public readonly JObject extra = new JObject { ["is_tree_tutorial"] = 0, ["last_pay_lid"] = 0, ["league"] = 1, ["coppa_status"] = 0, ["is_agree_friend"] = 0 };
}

public partial class GameServer
{
    readonly JObject data;
    readonly byte[] key;
    readonly ConcurrentDictionary<string, Player> players = new ConcurrentDictionary<string, Player>();
    readonly Dictionary<string, Func<Player, JObject, JObject>> commands;
    readonly HttpListener listener = new HttpListener();
    int nextUid = 1000;

    public GameServer(int port, string dataFile, string settingsFile)
    {
        data = JObject.Parse(File.ReadAllText(dataFile));
        key = SHA256.HashData(Encoding.UTF8.GetBytes((string)JObject.Parse(File.ReadAllText(settingsFile))["ProtocolKey"]));
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        commands = new Dictionary<string, Func<Player, JObject, JObject>>
        {
            { "m_json_gameinfo.php", GameInfo },
            { "m_json_game_start.php", GameStart },
            { "m_json_game_end.php", GameEnd },
            { "m_json_game_sync.php", GameSync },
            { "m_json_game_rank.php", GameRank },
            { "m_json_use_item.php", UseItem },
            { "m_json_add_star.php", AddStar },
            { "m_json_ad_check.php", AdCheck },
            { "m_json_ad_reward.php", AdReward },
            { "m_json_freekey_get.php", FreeKeyGet },
            { "m_json_app_event.php", AppEvent },
            { "m_json_event_time_spent.php", (p, req) => Logged(p, "time spent in an event", (string)req["eventData"]) },
            { "m_json_event_session_time.php", (p, req) => Logged(p, "event session time", (string)req["eventData"]) },
            { "m_json_set_user_goods.php", (p, req) => Logged(p, "goods backed up", (string)req["data"]) },
            { "m_json_set_user_extra_info.php", SetUserExtraInfo },
            { "m_json_reward.php", RewardItem },
            { "m_json_step_spin.php", StepSpin },
            { "event/seasonal/m_json_event_spin.php", SeasonalSpin },
            { "event/valentine/m_json_event_spin.php", ValentineSpin },
            { "event/valentine/m_json_event_tutorial.php", ValentineTutorial },
            { "event/black_friday/m_json_event_spin.php", BlackFridaySpin },
            { "event/christmas/m_json_event_spin.php", ChristmasSpin },
            { "event/christmas/m_json_event_deco_gacha.php", DecoGacha },
            { "event/christmas/m_json_event_gift_box.php", GiftBox },
            { "event/christmas/m_json_event_open_gift_box.php", OpenGiftBox },
            { "m_json_gift_box.php", GachaGetReward },
            { "m_json_gift_box_result.php", GachaResult },
            { "m_json_daily_reward.php", DailyReward },
            { "m_json_daily_spin.php", DailySpin },
            { "m_json_league_info.php", LeagueInfo },
            { "m_json_league_result.php", LeagueResult },
            { "m_json_league_reward.php", LeagueReward },
            { "m_json_league_set_cookie.php", LeagueSetCookie },
            { "m_json_control.php", Control },
            { "m_json_exchange_item.php", ExchangeItem },
            { "m_json_tree_candy_open.php", TreeCandyOpen },
            { "m_json_game_onecoin_start.php", OneCoinStart },
            { "m_json_game_daily_bonus_start.php", DailyBonusStart },
            { "m_json_game_daily_bonus_end.php", DailyBonusEnd },
            { "m_json_amazon_event_info.php", AmazonInfo },
            { "m_json_amazon_event_reward.php", AmazonReward },
            { "m_json_buy_coin.php", BuyCoin },
            { "m_json_subscription_reward.php", SubscriptionReward },
            { "event/black_friday/m_json_exchange_coupon.php", ExchangeCoupon },
            { "meta/friend/m_json_friend_list.php", FriendList },
            { "meta/friend/m_json_friend_status.php", FriendStatus },
            { "meta/friend/m_json_friend_permission.php", FriendPermission },
            { "m_json_fb_login.php", FacebookLogin },
            { "m_json_gift_send.php", GiftSend },
            { "m_json_og_friends.php", OpenGraphFriends },
            { "m_json_message_center.php", MessageCenter },
            { "m_json_gift_get.php", GiftGet },
            { "m_json_key_get.php", KeyGet },
            { "m_json_key_send.php", KeySend },
            { "m_json_level_send.php", HelpLevelSend },
            { "m_json_level_del.php", HelpLevelDelete },
            { "m_json_game_help_start.php", HelpGameStart },
        };
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Close(); }

    void Serve(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimStart('/');
        string body;
        int status = 200;
        try
        {
            if (context.Request.HttpMethod == "GET")
            {
                if (path == "") body = "ok";
                else if (path == "spec/spec_table.json") body = data["spec"].ToString(Formatting.None);
                else { status = 404; body = "not found"; }
            }
            else
            {
                string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                JObject req = JObject.Parse(ReadField(form, "data"));
                JObject reply = Handle(path, req);
                if (reply == null) { status = 404; body = "unknown command"; }
                else body = reply.ToString(Formatting.None);
            }
        }
        catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is FormatException)
        {
            status = 400;
            body = e.Message;
        }
        Console.WriteLine("[GameServer] " + context.Request.HttpMethod + " /" + path + " -> " + status);
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
        {
            // The server was stopped while it answered: the client no longer waits for the reply.
        }
    }

    static string ReadField(string form, string name)
    {
        foreach (string pair in form.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == name)
                return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
        }
        throw new FormatException("the form has no field " + name);
    }

    /// <summary>The reply to a command; null for a command this server does not know.</summary>
    public JObject Handle(string path, JObject req)
    {
        string device = (string)req["device_id"] ?? "";
        JObject reply;
        if (path == "m_json_version.php") reply = Version();
        else if (path == "m_json_mobile_auth.php") reply = Auth(device);
        else if (path == "json_auth_save_game.php" || path == "json_auth_save_map.php") lock (mapTool) reply = SaveMapTool(path, req);
        else if (!commands.TryGetValue(path, out var command)) return null;
        else if (!players.TryGetValue(device, out var player) || player.signedKey != (string)req["signed_key"])
            reply = new JObject { ["crypt_fail"] = 1 };
        else lock (player) reply = command(player, req);
        reply["network_result"] = 0;
        reply["order"] = req["order"];
        return reply;
    }

    static JObject Success() { return new JObject { ["result"] = "success", ["error"] = 0 }; }

    static JObject Fail(int error) { return new JObject { ["result"] = "fail", ["error"] = error }; }

    static JObject Reply(string name, JObject payload) { return new JObject { [name] = payload }; }

    JObject Version()
    {
        JObject version = Success();
        version["version"] = data["version"];
        version["force_update"] = data["force_update"];
        version["go_url"] = "";
        version["is_check"] = 0;
        version["state"] = true;
        return Reply("m_VERSION_CHECK", version);
    }

    /// <summary>Logs a device in: a new device becomes a new player; each login starts a session with a new signed key.</summary>
    JObject Auth(string device)
    {
        bool isNew = false;
        Player player = players.GetOrAdd(device, d =>
        {
            isNew = true;
            return new Player { uid = "u" + Interlocked.Increment(ref nextUid), coin = (int)data["new_player"]["coin"], maxLife = (int)data["new_player"]["max_life"] };
        });
        string sessionKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        player.signedKey = Uri.EscapeDataString(Encrypt(player.uid + ":" + sessionKey));
        JObject auth = Success();
        auth["signed_key"] = player.signedKey;
        auth["app_event"] = new JObject { ["newmember"] = isNew ? 1 : 0 };
        return Reply("m_AUTH", auth);
    }

    string Encrypt(string plain)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }
    }

    JObject MyInfo(Player p)
    {
        return new JObject
        {
            ["uid"] = p.uid,
            ["coin"] = p.coin,
            ["gid"] = p.gid,
            ["level_zone"] = (p.gid - 1) / 15 + 1,
            ["max_life"] = p.maxLife,
            ["star_point"] = p.starPoint,
            ["pay_cnt"] = p.payCount,
            ["message"] = p.inbox.Count + CsRewardsOf(p).Count,
            ["neighbor_count"] = NeighborCount(p),
            ["neighbor_og"] = p.neighborOg,
            ["extra"] = p.extra.DeepClone(),
        };
    }

    JObject GameInfo(Player p, JObject req)
    {
        JObject spec = new JObject
        {
            ["tail_option"] = new JArray(((JObject)data["options"]).Properties().Select(o => new JObject { ["option_id"] = o.Name, ["option_value"] = o.Value.ToString() }).Concat(AdOptions(p))),
            ["event_list"] = EventList(p),
            ["daily_reward"] = data["daily_reward"],
            ["daily_spin_reward"] = data["daily_spin_reward"],
            ["subscription_idx"] = 1,
            ["starter_pack_idx"] = 18,
            ["life_pack_idx"] = 26,
            ["water_pack_idx"] = 41,
            ["star_pack_idx"] = 42,
            ["tree_pack_idx"] = 43,
            ["title_loader_bundle_name"] = "title_loader_default",
        };
        JObject user = new JObject
        {
            ["Info"] = MyInfo(p),
            ["Game"] = new JArray(p.levels.Values),
            ["Spec"] = new JObject { ["item"] = data["booster_items"] },
            ["tutorial"] = new JObject { ["life"] = p.freeLifeUsed ? 1 : 0, ["move"] = 1 },
            ["subscription"] = SubscriptionOf(p),
            ["friend_list"] = LovelyFriendRows(p),
            ["recommend_friend_list"] = Suggestions(p),
            ["friend_accept_count"] = p.requestsFrom.Count + p.confirms.Count,
            ["ads_count"] = p.adsWatched,
            ["App_Friends"] = AppFriends(p, req),
            ["bonus_key"] = p.bonusKeys.DeepClone(),
            ["my_guest_info"] = GuestInfo(p),
        };
        JObject info = Success();
        info["Spec"] = spec;
        info["User"] = user;
        return Reply("m_GAME_INFO", info);
    }

    JObject LevelRecord(Player p, int gid)
    {
        if (!p.levels.TryGetValue(gid, out var level))
            p.levels[gid] = level = new JObject { ["gid"] = gid, ["best_score"] = 0, ["star_point"] = 0, ["try_count"] = 0, ["success_count"] = 0, ["fail_count"] = 0 };
        return level;
    }

    /// <summary>Starts a level the player has reached; a later level is refused.</summary>
    JObject GameStart(Player p, JObject req)
    {
        int gid = (int)req["gid"];
        if (gid < 1 || gid > p.gid) return Reply("m_GAME_START", Fail(2));
        JObject level = LevelRecord(p, gid);
        level["try_count"] = (int)level["try_count"] + 1;
        return StartLevel(p, gid, "m_GAME_START");
    }

    /// <summary>Starts the level (a normal or daily bonus level): the reply carries the player and the level's record.</summary>
    JObject StartLevel(Player p, int gid, string replyName)
    {
        p.playingGid = gid;
        JObject start = Success();
        start["myinfo"] = MyInfo(p);
        start["og"] = new JObject(LevelRecord(p, gid).Properties().Where(x => x.Name != "gid"));
        return Reply(replyName, start);
    }

    /// <summary>Ends the started level: result 1 clears it (the next level opens), anything else fails it.</summary>
    JObject GameEnd(Player p, JObject req)
    {
        return EndLevel(p, req, "m_GAME_END");
    }

    /// <summary>Ends the started level (a normal, challenge or daily bonus level) under the reply's name.</summary>
    JObject EndLevel(Player p, JObject req, string replyName)
    {
        int gid = (int)req["gid"];
        if (gid != p.playingGid) return Reply(replyName, Fail(3));
        p.playingGid = 0;
        ApplyLevelEnd(p, gid, (int)req["result"] == 1, (int)req["score"], 0);
        if ((int)req["result"] == 1 && OccGids.Contains(gid)) OneCoinLevelCleared(p, gid);
        if ((int)req["result"] == 1) HelpLevelCleared(p, gid);
        p.helpingFriend = null;
        JObject end = Success();
        end["myinfo"] = MyInfo(p);
        return Reply(replyName, end);
    }

    void ApplyLevelEnd(Player p, int gid, bool cleared, int score, int star)
    {
        JObject level = LevelRecord(p, gid);
        level["best_score"] = Math.Max((int)level["best_score"], score);
        if (cleared)
        {
            level["success_count"] = (int)level["success_count"] + 1;
            int oldStar = (int)level["star_point"];
            level["star_point"] = Math.Max(oldStar, star);
            p.starPoint += Math.Max(0, star - oldStar);
            if (gid == p.gid) p.gid++;
        }
        else level["fail_count"] = (int)level["fail_count"] + 1;
    }

    /// <summary>Applies the levels played offline: game_data is the list of their ends and used items.</summary>
    JObject GameSync(Player p, JObject req)
    {
        foreach (JObject entry in JArray.Parse((string)req["game_data"] ?? "[]").OfType<JObject>())
        {
            if (entry["result"] != null) ApplyLevelEnd(p, (int)entry["gid"], (int)entry["result"] == 1, (int)entry["score"], (int?)entry["star_point"] ?? 0);
        }
        return Reply("m_GAME_ON_SYNC", Success());
    }

    /// <summary>The best scores of a level among the player and the friends it names; only this server's players have scores.</summary>
    JObject GameRank(Player p, JObject req)
    {
        int gid = (int)req["gid"];
        HashSet<string> names = new HashSet<string>(((string)req["app_users"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)) { p.uid };
        JArray rank = new JArray(players.Values.Where(o => names.Contains(o.uid) && o.levels.ContainsKey(gid))
            .Select(o => new JObject { ["uid"] = o.uid, ["score"] = o.levels[gid]["best_score"] })
            .OrderByDescending(r => (int)r["score"]));
        JObject result = Success();
        result["rank"] = rank;
        return Reply("m_GAME_RANK", result);
    }

    /// <summary>Uses a booster in the level, paid in coins at the shop price of the item.</summary>
    JObject UseItem(Player p, JObject req)
    {
        int iid = (int)req["target_id"];
        JToken item = data["spec"]["item_shop"].FirstOrDefault(i => (int)i["iid"] == iid);
        if (item == null) return Reply("m_USE_ITEM", Fail(4));
        int price = (int)item["normal_price"];
        if (p.coin < price) return Reply("m_USE_ITEM", Fail(5));
        p.coin -= price;
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_USE_ITEM", result);
    }

    JObject AddStar(Player p, JObject req)
    {
        JObject level = LevelRecord(p, (int)req["gid"]);
        int star = (int)req["star_point"];
        p.starPoint += Math.Max(0, star - (int)level["star_point"]);
        level["star_point"] = Math.Max((int)level["star_point"], star);
        return Reply("m_ADD_STAR", Success());
    }

    /// <summary>Grants the rewards of reward_list; the server keeps only the coins, the client the other items.</summary>
    JObject RewardItem(Player p, JObject req)
    {
        JArray rewards = JArray.Parse((string)req["reward_list"] ?? "[]");
        if (rewards.Any(r => (int)r["reward_count"] <= 0)) return Reply("m_REWARD", Fail(7));
        foreach (JToken r in rewards) Grant(p, (int)r["reward_item_idx"], (int)r["reward_count"]);
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_REWARD", result);
    }

    /// <summary>Draws one row by its weight field (a chance; rows without one weigh alike); null when there is none.</summary>
    static JToken Draw(IEnumerable<JToken> rows, string weight)
    {
        List<JToken> list = rows.ToList();
        int total = list.Sum(r => (int?)r[weight] ?? 1);
        if (total <= 0) return null;
        int pick = Random.Shared.Next(total);
        foreach (JToken row in list)
        {
            pick -= (int?)row[weight] ?? 1;
            if (pick < 0) return row;
        }
        return null;
    }

    /// <summary>Adds a reward to what the server keeps of the player: the coins; the other items are kept by the client.</summary>
    static void Grant(Player p, int item, int count)
    {
        if (item == 1) p.coin += count;
    }

    /// <summary>Spins the step spin at the requested step: a reward drawn by reward_chance among the step's rows; a spin before the wait that the last one started, or an ad spin without its video, is refused.</summary>
    JObject StepSpin(Player p, JObject req)
    {
        int step = (int)req["step"];
        if (DateTime.UtcNow < p.stepSpinReadyAt) return Reply("m_STEP_SPIN", Fail(8));
        // From adSpinStartStep on, a step spin is earned by watching a video.
        if (step % 100 >= (int)data["options"]["adSpinStartStep"] && !p.spinAdWatched) return Reply("m_STEP_SPIN", Fail(16));
        p.spinAdWatched = false;
        JToken reward = Draw(data["spec"]["step_spin_reward"].Where(r => (int)r["step"] == step), "reward_chance");
        if (reward == null) return Reply("m_STEP_SPIN", Fail(9));
        Grant(p, (int)reward["item_idx"], (int)reward["reward_count"]);
        int next = (int)reward["reward_kind"] == 1 ? step % 100 + 101 : step % 100 + 1;
        JToken nextRow = data["spec"]["step_spin_reward"].FirstOrDefault(r => (int)r["step"] == next);
        p.stepSpinReadyAt = DateTime.UtcNow.AddSeconds(nextRow == null ? 0 : (int)nextRow["wait_time"]);
        JObject result = Success();
        result["step_spin_reward"] = reward.DeepClone();
        result["myinfo"] = MyInfo(p);
        return Reply("m_STEP_SPIN", result);
    }

    /// <summary>What the map tool saved: the levels' game data and the episodes' maps, by A/B variant.</summary>
    readonly Dictionary<string, JObject> mapTool = new Dictionary<string, JObject>();

    /// <summary>
    /// The map tool's saves, for a designer signed in with Facebook: a level's game data by gid, an
    /// episode's map by episode, or, with neither, the clearing of every map. mid names what was kept.
    /// </summary>
    JObject SaveMapTool(string path, JObject req)
    {
        if (string.IsNullOrEmpty((string)req["access_token"])) return new JObject { ["mid"] = "" };
        string variant = (string)req["ab_test"] ?? "a";
        if (!mapTool.TryGetValue(variant, out JObject saved)) mapTool[variant] = saved = new JObject { ["game"] = new JObject(), ["map"] = new JObject() };
        string mid;
        if (path == "json_auth_save_game.php") saved["game"][mid = "game-" + variant + "-" + (int)req["gid"]] = req["game_data"];
        else if (req["episode"] != null) saved["map"][mid = "map-" + variant + "-" + (int)req["episode"]] = req["map_data"];
        else { saved["map"] = new JObject(); mid = "cleared-" + variant; }
        return new JObject { ["mid"] = mid };
    }

    /// <summary>Opens a ripe fruit's candy of the tree step id, paid in coins at the step's open cost.</summary>
    JObject TreeCandyOpen(Player p, JObject req)
    {
        JToken step = data["spec"]["tree"].FirstOrDefault(t => (int)t["id"] == (int)req["id"] && (int)t["grow_step"] > 0);
        if (step == null || !Pay(ref p.coin, (int?)step["open_cost"] ?? 0)) return Reply("m_TREE_CANDY_OPEN", Fail(17));
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_TREE_CANDY_OPEN", result);
    }

    /// <summary>The coins of the option named, granted once: taken marks them.</summary>
    JObject FreeCoinOnce(Player p, ref bool taken, string option, string replyName)
    {
        if (taken) return Reply(replyName, Fail(14));
        taken = true;
        p.coin += (int)data["options"][option];
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply(replyName, result);
    }

    /// <summary>The control commands, by their func; an unknown one is refused.</summary>
    JObject Control(Player p, JObject req)
    {
        switch ((string)req["func"])
        {
            case "RateRewardFreeCoin":
                // The coins for answering the rating prompt, once.
                return FreeCoinOnce(p, ref p.ratingRewarded, "rateRewardFreeCoin", "m_RATE_REWARD_FREE_COIN");
            case "buyPackage":
                return BuyPackage(p, req);
            case "buySubscription":
                return BuySubscription(p, req);
            case "TutorialFreeCoin":
                // The coins of the coin shop's tutorial, once.
                return FreeCoinOnce(p, ref p.tutorialCoinTaken, "tutorialFreeCoin", "m_TUTORIAL_FREE_COIN");
            default:
                return Reply("m_CONTROL", Fail(15));
        }
    }

    /// <summary>Sets one of the player's extra fields (coppa_status, is_agree_friend, ...); an unknown field is refused.</summary>
    JObject SetUserExtraInfo(Player p, JObject req)
    {
        string field = (string)req["field"];
        if (field == null || p.extra[field] == null) return Reply("m_SET_USER_EXTRA_INFO", Fail(6));
        p.extra[field] = (int)req["value"];
        JObject result = Success();
        result["user_extra"] = p.extra.DeepClone();
        return Reply("m_SET_USER_EXTRA_INFO", result);
    }

    /// <summary>The player's server-side event counters: get reads one, set counts one more.</summary>
    JObject AppEvent(Player p, JObject req)
    {
        string eventType = (string)req["event_type"];
        p.appEvents.TryGetValue(eventType, out int count);
        if ((string)req["method_type"] == "set") p.appEvents[eventType] = ++count;
        JObject result = Success();
        result["app_event"] = new JObject { ["event_type"] = eventType, ["count"] = count };
        return Reply("m_APP_EVENT", result);
    }

    /// <summary>The analytics and backup sinks: what the player sent goes to the server's log.</summary>
    static JObject Logged(Player p, string what, string data)
    {
        Console.WriteLine("[GameServer] " + p.uid + " " + what + ": " + data);
        return Success();
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8480;
        string dir = AppContext.BaseDirectory;
        GameServer server = new GameServer(port, Path.Combine(dir, "ServerData.json"), Path.Combine(dir, "GlobalSetting.json"));
        server.Start();
        Console.WriteLine("[GameServer] listening on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
        var stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        stop.WaitOne();
        server.Stop();
    }
}
