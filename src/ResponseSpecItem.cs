/*
 * Spec rows for shop items, icon placement, league rewards, coupon exchange rewards, event and
 * step spin rewards, and daily bonus level rewards, plus a container that groups item rows by
 * shop. All of them are plain serializable fields with no logic.
 */
using System;

[Serializable]
public class PacketDataSpecItemData
{
    public string description;
    public int iid;
    public int iid_seq;
    public string item_name;
    public int item_type;
    public int mark;
    public string message;
    /// <summary>
    /// Normal and sale counts and prices sit side by side, with onsale and sale_rate next to the
    /// sale values.
    /// </summary>
    public int normal_cnt;
    public int normal_price;
    public int onsale;
    public int price_type;
    public int sale_cnt;
    public int sale_price;
    public int sale_rate;
    public int unlock_level;
    public int unlock_point;
    public int use;
}

[Serializable]
public class PacketDataSpecIconLocation
{
    /// <summary>
    /// Icon placement row that pairs iid with a priority, a location and an is_use value.
    /// </summary>
    public int iid;
    public int priority;
    public int location;
    public int is_use;
}

[Serializable]
public class PacketDataSpecLeagueReward
{
	public int id;
	public int league;
	public int grade;
	/// <summary>
	/// Three numbered kind and count pairs, where matching numbers belong together by name.
	/// </summary>
	public int reward_kind_1;
	public int reward_count_1;
	public int reward_kind_2;
	public int reward_count_2;
	public int reward_kind_3;
	public int reward_count_3;
}

[Serializable]
public class PacketDataExchangeCouponReward
{
    public int iid;
    public int count;
}

[Serializable]
public class PacketDataEventValentineSpinReward
{
    /// <summary>
    /// Valentine spin rewards use an index and an amount, while the general event spin row below
    /// adds sid and spin_no.
    /// </summary>
    public int reward_index;
    public int reward_amount;
}

[Serializable]
public class PacketDataEventSpinReward{
    public int sid;
    public int spin_no;
    public int amount;
}

[Serializable]
public class PacketDataSpecStepSpinReward
{
    public int rid;
    public int step;
    public int wait_time;
    public int item_idx;
    public int item_group;
    public int reward_type;
    public int reward_count;
    public int reward_chance;
    public int item_order;
    public int reward_kind;
}

[Serializable]
public class PacketDataSpecDailyBonusLevelReward
{
    public int rid;
    public int ver;
    public int grade;
    public int item_idx;
    public int reward_count;
    public int reward_chance;
}

[Serializable]
public class PacketDataSpecItem
{
    /// <summary>
    /// Four arrays of the same row type, one for each shop section.
    /// </summary>
    public PacketDataSpecItemData[] shop_bonus;
    public PacketDataSpecItemData[] shop_ingame;
    public PacketDataSpecItemData[] shop_life;
    public PacketDataSpecItemData[] shop_lobby;	
}
