// The game server stand-in's season event and daily claims: the running event (its type and spin
// tables are the season_event entry of ServerData.json; event_type 4 makes it the Valentine event)
// with the player's coupons and flags, its spins and the Christmas commands, and the daily reward
// and daily spin. Each reward is drawn from the data file's rows (by their chance where they have
// one) and applied to the player's coins and coupons; what the player can't pay for is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public int coupon;
    public int couponScore;
    public int decoScore;
    public int freeCoin = -1;
    public int eventSpinCount;
    public int lovelyFriendActionCount;
    public string seasonalTutorial = "n";
    public string valentineTutorial = "n";
    public readonly JArray decoList = new JArray();
    public readonly HashSet<int> openedGiftBoxes = new HashSet<int>();
    public int dailyRewardDays;
    public DateTime dailyRewardDate;
    public DateTime dailySpinDate;
}

public partial class GameServer
{
    readonly DateTime eventStart = DateTime.UtcNow;

    JObject Season { get { return (JObject)data["season_event"]; } }

    /// <summary>The event's row of a table for the player's tier (tier 1 for every player here).</summary>
    JToken TierRow(string table) { return Season[table][0]; }

    /// <summary>The running season event as the client's event list carries it, with the player's own counts.</summary>
    JArray EventList(Player p)
    {
        InitFreeCoin(p);
        int end = (int)new DateTimeOffset(eventStart.AddDays((int)Season["days"])).ToUnixTimeSeconds();
        JObject info = new JObject
        {
            ["remain_time"] = end - (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            ["end_time"] = end,
            ["user_coupon"] = p.coupon,
            ["user_coupon_score"] = p.couponScore,
            ["user_deco_score"] = p.decoScore,
            ["free_coin"] = p.freeCoin,
            ["user_tier"] = 1,
            ["user_spin_count"] = p.eventSpinCount,
            ["lovely_friend_action_count"] = p.lovelyFriendActionCount,
            ["valentine_user_tutorial_yn"] = p.valentineTutorial,
            ["seasonal_user_tutorial_yn"] = p.seasonalTutorial,
            ["user_tutorial_yn"] = p.seasonalTutorial,
            ["user_deco_list"] = p.decoList.DeepClone(),
        };
        foreach (string table in new[] { "sale_info_1", "sale_info_2", "store_info", "spin_info", "spin_price", "spin_price_gauge", "deco_gacha_price", "gift_box_info" })
            info[table] = Season[table].DeepClone();
        return new JArray(new JObject { ["event_type"] = Season["event_type"], ["event_name"] = Season["event_name"], ["etc_info"] = "", ["event_info"] = info });
    }

    /// <summary>Draws a row of the wheel (spin_type 0 the free wheel, 1 the paid one) and grants its rewards.</summary>
    JArray SpinWheel(Player p, int wheel, out JToken row)
    {
        row = Draw(Season["spin_info"].Where(r => (int)r["spin_type"] == wheel), "chance");
        JArray rewards = new JArray();
        for (int i = 1; i <= 3; i++)
        {
            int item = (int?)row["reward_index_" + i] ?? 0, amount = (int?)row["reward_amount_" + i] ?? 0;
            if (item <= 0 || amount <= 0) continue;
            GrantEventItem(p, item, amount);
            rewards.Add(new JObject { ["reward_index"] = item, ["reward_amount"] = amount });
        }
        return rewards;
    }

    /// <summary>The event's free coins are the player's until first counted.</summary>
    void InitFreeCoin(Player p)
    {
        if (p.freeCoin < 0) p.freeCoin = (int?)Season["free_coin"] ?? 0;
    }

    /// <summary>A slot of the paid wheel that holds coupons, drawn by its chance.</summary>
    JToken DrawCouponSlot() { return Draw(Season["spin_info"].Where(r => (int)r["spin_type"] == 1 && (int)r["amount"] > 0), "chance"); }

    static void GrantEventItem(Player p, int item, int count)
    {
        if (item == 52) p.coupon += count;
        else Grant(p, item, count);
    }

    JObject EventReply(Player p, JObject result)
    {
        result["myinfo"] = MyInfo(p);
        result["user_coupon"] = p.coupon;
        return result;
    }

    /// <summary>The seasonal spin: free once (the tutorial spin), then paid in coupons at the tier's price.</summary>
    JObject SeasonalSpin(Player p, JObject req)
    {
        if ((int)req["spin_type"] == 1 ? p.seasonalTutorial != "n" : !Pay(ref p.coupon, (int)TierRow("spin_price")["coupon_price"]))
            return Reply("m_EVENT_SPIN", Fail(10));
        JArray rewards = SpinWheel(p, (int)req["spin_type"] == 1 ? 0 : 1, out JToken row);
        p.seasonalTutorial = "y";
        JObject result = Success();
        result["reward_list"] = rewards;
        result["spin_no"] = row["spin_no"];
        result["seasonal_user_tutorial_yn"] = p.seasonalTutorial;
        return Reply("m_EVENT_SPIN", EventReply(p, result));
    }

    static bool Pay(ref int balance, int price)
    {
        if (balance < price) return false;
        balance -= price;
        return true;
    }

    /// <summary>The Valentine spin: free once the lovely-friend actions fill the gauge, otherwise paid in coins.</summary>
    JObject ValentineSpin(Player p, JObject req)
    {
        JToken gauge = TierRow("spin_price_gauge");
        bool free = (int)req["spin_type"] == 1;
        if (free ? p.lovelyFriendActionCount < (int)gauge["gauge_max"] : !Pay(ref p.coin, (int)gauge["coin_price"]))
            return Reply("m_EVENT_SPIN", Fail(10));
        if (free) p.lovelyFriendActionCount = 0;
        JArray rewards = SpinWheel(p, free ? 0 : 1, out JToken row);
        JObject result = Success();
        result["reward_list"] = rewards;
        result["spin_no"] = row["spin_no"];
        result["lovely_friend_action_count"] = p.lovelyFriendActionCount;
        return Reply("m_EVENT_SPIN", EventReply(p, result));
    }

    JObject ValentineTutorial(Player p, JObject req)
    {
        p.valentineTutorial = "y";
        return Reply("m_EVENT_TUTORIAL", Success());
    }

    /// <summary>The Black Friday spin: a free coin while any is left ("y"), else 3 coins; it wins coupons.</summary>
    JObject BlackFridaySpin(Player p, JObject req)
    {
        InitFreeCoin(p);
        if ((string)req["free_yn"] == "y" ? !Pay(ref p.freeCoin, 1) : !Pay(ref p.coin, 3))
            return Reply("m_EVENT_SPIN", Fail(10));
        JToken row = DrawCouponSlot();
        p.coupon += (int)row["amount"];
        p.eventSpinCount++;
        JObject result = Success();
        result["spin_reward"] = new JObject { ["sid"] = row["spin_no"], ["spin_no"] = row["spin_no"], ["amount"] = row["amount"] };
        result["user_spin_count"] = p.eventSpinCount;
        result["free_coin"] = p.freeCoin;
        return Reply("m_EVENT_SPIN", EventReply(p, result));
    }

    /// <summary>The Christmas spin: 1, 2 or 10 spins at once, paid in coins at the tier's price; the coupons of a drawn slot, times the spins.</summary>
    JObject ChristmasSpin(Player p, JObject req)
    {
        int multiple = (int)req["multiple"];
        int price = multiple == 1 ? (int)TierRow("spin_price_gauge")["coin_price"] : multiple == 2 ? (int)TierRow("spin_price")["multiple_2_price"] : multiple == 10 ? (int)TierRow("spin_price")["multiple_10_price"] : -1;
        if (price < 0 || !Pay(ref p.coin, price)) return Reply("m_EVENT_SPIN", Fail(10));
        JToken row = DrawCouponSlot();
        p.coupon += (int)row["amount"] * multiple;
        JObject result = Success();
        result["multiple"] = multiple;
        result["spin_no"] = row["spin_no"];
        result["reward_amount"] = (int)row["amount"] * multiple;
        return Reply("m_EVENT_SPIN", EventReply(p, result));
    }

    /// <summary>A decoration for the tree tid, paid in coupons (a retry at the retry price); its score counts toward the gift boxes.</summary>
    JObject DecoGacha(Player p, JObject req)
    {
        JToken price = TierRow("deco_gacha_price");
        if (!Pay(ref p.coupon, (int)price[(string)req["regacha_yn"] == "y" ? "retry_coupon" : "open_coupon"])) return Reply("m_EVENT_DECO_GACHA", Fail(10));
        JToken deco = Draw(Season["deco"], "chance");
        int score = (int)deco["score"];
        if ((int)deco["score_type"] == 2) p.couponScore += score;
        else p.decoScore += score;
        p.decoList.Add(new JObject { ["tid"] = req["tid"], ["did"] = deco["did"], ["score_type"] = deco["score_type"], ["score"] = score });
        JObject result = Success();
        result["score_type"] = deco["score_type"];
        result["user_deco_score"] = p.decoScore;
        result["user_coupon_score"] = p.couponScore;
        result["reward_did"] = deco["did"];
        result["reward_score"] = score;
        return Reply("m_EVENT_DECO_GACHA", EventReply(p, result));
    }

    JToken GiftBoxAt(JObject req) { return Season["gift_box_info"].FirstOrDefault(b => (int)b["open_score"] == (int)req["open_score"]); }

    static JArray GiftBoxItems(JToken box)
    {
        return new JArray(new JObject { ["reward_index"] = 1, ["reward_amount"] = box["coin"] }, new JObject { ["reward_index"] = 52, ["reward_amount"] = box["coupon"] });
    }

    /// <summary>What the gift box at open_score holds.</summary>
    JObject GiftBox(Player p, JObject req)
    {
        JToken box = GiftBoxAt(req);
        if (box == null) return Reply("m_EVENT_GIFT_BOX", Fail(11));
        JObject result = Success();
        result["item_list"] = GiftBoxItems(box);
        result["user_deco_score"] = p.decoScore;
        return Reply("m_EVENT_GIFT_BOX", EventReply(p, result));
    }

    /// <summary>Opens the gift box at open_score once the decorations' score reaches it, once.</summary>
    JObject OpenGiftBox(Player p, JObject req)
    {
        JToken box = GiftBoxAt(req);
        if (box == null || p.decoScore < (int)box["open_score"] || !p.openedGiftBoxes.Add((int)box["gid"])) return Reply("m_EVENT_OPEN_GIFT_BOX", Fail(11));
        foreach (JToken item in GiftBoxItems(box)) GrantEventItem(p, (int)item["reward_index"], (int)item["reward_amount"]);
        JObject result = Success();
        result["item"] = GiftBoxItems(box)[0];
        result["user_deco_list"] = p.decoList.DeepClone();
        result["user_deco_score"] = p.decoScore;
        result["table_no"] = box["gid"];
        return Reply("m_EVENT_OPEN_GIFT_BOX", EventReply(p, result));
    }

    /// <summary>The coin gift box's contents.</summary>
    JObject GachaGetReward(Player p, JObject req)
    {
        JObject result = Success();
        result["item_list"] = new JArray(data["gacha"].Select(g => new JObject { ["item_id"] = g["item_id"], ["reward_count"] = g["reward_count"] }));
        return Reply("m_GIFT_BOX", result);
    }

    /// <summary>The gift box's result: the coins paid for it and the coins it held, which must be one of its contents.</summary>
    JObject GachaResult(Player p, JObject req)
    {
        int reward = (int)req["reward_coin"], used = (int)req["used_coin"];
        if (used < 0 || !data["gacha"].Any(g => (int)g["reward_count"] == reward) || !Pay(ref p.coin, used)) return Reply("m_GIFT_BOX_RESULT", Fail(10));
        p.coin += reward;
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_GIFT_BOX_RESULT", result);
    }

    static int SecondsToTomorrow() { return (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds; }

    /// <summary>The day's reward, once a day: the days run on while the player claims on consecutive days.</summary>
    JObject DailyReward(Player p, JObject req)
    {
        DateTime today = DateTime.UtcNow.Date;
        if (p.dailyRewardDate == today) return Reply("m_DAILY_REWARD", Fail(12));
        JArray table = (JArray)data["daily_reward"];
        p.dailyRewardDays = p.dailyRewardDate == today.AddDays(-1) ? p.dailyRewardDays % table.Count + 1 : 1;
        p.dailyRewardDate = today;
        JToken row = table.First(r => (int)r["reward_seq"] == p.dailyRewardDays);
        bool buff = (int)row["reward_type"] == 1;
        if (!buff) Grant(p, (int)row["item_idx"], (int)row["reward_count"]);
        JObject result = Success();
        result["daily_reward"] = new JObject
        {
            ["buff_id"] = buff ? row["item_idx"] : 0,
            ["buff_time"] = row["reward_time"],
            ["days"] = p.dailyRewardDays,
            ["gain"] = 2,
            ["next_date"] = SecondsToTomorrow(),
            ["reward_date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            ["table"] = row["rid"],
        };
        result["myinfo"] = MyInfo(p);
        return Reply("m_DAILY_REWARD", result);
    }

    /// <summary>The day's spin, once a day: one of the table's rows, drawn alike.</summary>
    JObject DailySpin(Player p, JObject req)
    {
        if (p.dailySpinDate == DateTime.UtcNow.Date) return Reply("m_DAILY_SPIN", Fail(12));
        p.dailySpinDate = DateTime.UtcNow.Date;
        JToken row = Draw(data["daily_spin_reward"], "chance");
        if ((int)row["reward_time"] == 0) Grant(p, (int)row["item_idx"], (int)row["reward_count"]);
        JObject result = Success();
        result["daily_spin_reward"] = row.DeepClone();
        result["myinfo"] = MyInfo(p);
        return Reply("m_DAILY_SPIN", result);
    }
}
