// The game server stand-in's shop: items bought with coins (lives, with one free refill), the
// packages, coin products and membership bought in the store (the store's receipt is checked: its
// payload names the product and its transaction is taken once), the membership's daily reward,
// and the Black Friday coupon exchange. Prices and contents are the spec
// tables of ServerData.json; the server keeps the coins and coupons, the client the other items.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class Player
{
    public bool freeLifeUsed;
    public bool tutorialCoinTaken;
    public int payCount;
    public int subscriptionIndex;
    public DateTime subscriptionRewardDate;
}

public partial class GameServer
{
    readonly HashSet<string> transactions = new HashSet<string>();

    /// <summary>An item of the item shop bought with coins; free = 1 is the one free refill of lives.</summary>
    JObject ExchangeItem(Player p, JObject req)
    {
        JToken item = data["spec"]["item_shop"].FirstOrDefault(i => (int)i["iid"] == (int)req["target_id"]);
        bool free = (int?)req["free"] == 1;
        if (item == null || (free ? (int?)item["item_type"] != 1 || p.freeLifeUsed : !Pay(ref p.coin, (int)item["normal_price"])))
            return Reply("m_EXCHANGE_ITEM", Fail(5));
        if (free) p.freeLifeUsed = true;
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_EXCHANGE_ITEM", result);
    }

    /// <summary>The store's receipt of a purchase: its payload must name the product, and its transaction is taken once.</summary>
    bool TakeReceipt(JObject req)
    {
        JObject receipt;
        try { receipt = JObject.Parse((string)req["receipt"] ?? ""); }
        catch (Newtonsoft.Json.JsonException) { return false; }
        string transaction = (string)receipt["TransactionID"];
        return !string.IsNullOrEmpty(transaction) && (string)receipt["Payload"] == (string)req["product_id"] && transactions.Add(transaction);
    }

    /// <summary>Grants the items of a package or membership list: coins and coupons here, the rest by the client.</summary>
    static JArray GrantList(Player p, JToken list, out int coins)
    {
        coins = 0;
        foreach (JToken item in list)
        {
            GrantEventItem(p, (int)item["r_idx"], (int)item["r_cnt"]);
            if ((int)item["r_idx"] == 1) coins += (int)item["r_cnt"];
        }
        return (JArray)list.DeepClone();
    }

    /// <summary>A package paid in the store: its spec entry (sp_idx = lid) is granted.</summary>
    JObject BuyPackage(Player p, JObject req)
    {
        JToken package = data["spec"]["package"].FirstOrDefault(k => (int)k["sp_idx"] == (int)req["lid"]);
        if (package == null || !TakeReceipt(req)) return Reply("m_BUY_PACKAGE", Fail(16));
        p.payCount++;
        JObject result = Success();
        result["item"] = GrantList(p, package["list"], out int coins);
        result["add_coin"] = coins;
        result["add_life"] = package["list"].Where(i => (int)i["r_idx"] == 2).Sum(i => (int)i["r_cnt"]);
        result["add_coupon"] = package["list"].Where(i => (int)i["r_idx"] == 52).Sum(i => (int)i["r_cnt"]);
        result["myinfo"] = MyInfo(p);
        return Reply("m_BUY_PACKAGE", EventReply(p, result));
    }

    JToken SubscriptionTier(int index) { return data["spec"]["subscription"].FirstOrDefault(s => (int)s["ss_idx"] == index); }

    /// <summary>The membership paid in the store: its tier (ss_idx = lid); each day's reward is claimed apart.</summary>
    JObject BuySubscription(Player p, JObject req)
    {
        JToken tier = SubscriptionTier((int)req["lid"]);
        if (tier == null || !TakeReceipt(req)) return Reply("m_BUY_SUBSCRIPTION", Fail(16));
        p.payCount++;
        p.subscriptionIndex = (int)tier["ss_idx"];
        JObject result = Success();
        result["item"] = new JArray();
        result["add_coin"] = 0;
        result["subscription_index"] = p.subscriptionIndex;
        result["is_today_rewarded_count"] = 0;
        result["myinfo"] = MyInfo(p);
        return Reply("m_BUY_SUBSCRIPTION", result);
    }

    /// <summary>The member's daily reward, once a day.</summary>
    JObject SubscriptionReward(Player p, JObject req)
    {
        JToken tier = SubscriptionTier(p.subscriptionIndex);
        if (tier == null || p.subscriptionRewardDate == DateTime.UtcNow.Date) return Reply("m_SUBSCRIPTION_REWARD", Fail(12));
        p.subscriptionRewardDate = DateTime.UtcNow.Date;
        JArray items = GrantList(p, tier["list"], out int coins);
        JObject result = Success();
        result["reward_info"] = new JObject { ["item"] = items, ["add_coin"] = coins };
        result["is_today_rewarded_count"] = 1;
        result["myinfo"] = MyInfo(p);
        return Reply("m_SUBSCRIPTION_REWARD", result);
    }

    /// <summary>The player's membership as the game info carries it.</summary>
    JObject SubscriptionOf(Player p)
    {
        JToken tier = SubscriptionTier(p.subscriptionIndex);
        return new JObject
        {
            ["subscription_index"] = p.subscriptionIndex,
            ["is_today_rewarded_count"] = p.subscriptionRewardDate == DateTime.UtcNow.Date ? 1 : 0,
            ["reward_list"] = tier == null ? new JArray() : tier["list"].DeepClone(),
        };
    }

    /// <summary>Coins paid in the store: the coin product lid.</summary>
    JObject BuyCoin(Player p, JObject req)
    {
        JToken product = data["spec"]["coin"].FirstOrDefault(c => (int)c["lid"] == (int)req["lid"]);
        if (product == null || !TakeReceipt(req)) return Reply("m_BUY_COIN", Fail(16));
        p.payCount++;
        p.coin += (int)product["coin"];
        JObject result = Success();
        result["myinfo"] = MyInfo(p);
        return Reply("m_BUY_COIN", result);
    }

    /// <summary>The Black Friday shop: a bundle of its store_info for coupons, and coins too from a player who never paid.</summary>
    JObject ExchangeCoupon(Player p, JObject req)
    {
        JToken store = Season["store_info"].FirstOrDefault(s => (int)s["sid"] == (int)req["sid"]);
        int coinPrice = store == null || p.payCount > 0 ? 0 : (int)store["price_coin"];
        if (store == null || p.coupon < (int)store["price_coupon"] || p.coin < coinPrice) return Reply("m_EVENT_EXCHANGE_COUPON", Fail(10));
        p.coupon -= (int)store["price_coupon"];
        p.coin -= coinPrice;
        JArray rewards = new JArray();
        for (int i = 1; i <= 3; i++)
        {
            if ((int?)store["iid_" + i] > 0)
            {
                GrantEventItem(p, (int)store["iid_" + i], (int)store["amount_" + i]);
                rewards.Add(new JObject { ["iid"] = store["iid_" + i], ["count"] = store["amount_" + i] });
            }
        }
        JObject result = Success();
        result["reward_info"] = rewards;
        return Reply("m_EVENT_EXCHANGE_COUPON", EventReply(p, result));
    }
}
