/*
 * Serializable data classes for packet payloads: per-event counts, the player's play state with
 * nested notice and extra blocks, item index and count pairs, share data, and option key and value
 * pairs. They only hold data and contain no logic.
 */
using System;

using NItem = ConstDef.NItem;

[Serializable]
public class PacketDataAppEventInfo
{
    public string event_type;
    public int count;
}

[Serializable]
public class PacketDataGamePlayInfo 
{
	public int coin;
    public int f_coin;
	public int get_coin;
    public int gid;
    public int key_process_time;
    public int level_zone;
    public int life;
	public int like_app;
	public int login_date;
    public int max_life;
	public int message;
    public int neighbor_count;	
    public int neighbor_og;
    public int og_use;
 	public int param_1;
    public int pay_cnt;
    public int pay_date;
	/// <summary>
	/// pay_total is the only float in this class; the other numeric fields are int.
	/// </summary>
	public float pay_total;
	public int star_point;
	public int start_unix_time;
	public string uid;
	public int wdate;
	public int wdate_diff;
    public PacketDataUserNotice notice;
    public PacketDataUserExtra extra;
}

[Serializable]
public class PacketDataUserNotice 
{ 
    public string n_txt;
    /// <summary>
    /// An array of item index and count pairs delivered together with the notice text.
    /// </summary>
    public PacketDataItemList[] item_list;
}

[Serializable]
public class PacketDataItemList 
{ 
    public int item_idx;
    public int item_count;
}
[Serializable]
public class PacketDataOpenGraph
{
    public string action_type;
    public int num;
    public string object_type;
    public string og_desc;
    public string og_img;
    public string og_title;
    public string param_1;
    public string param_2;
    public string param_3;
    public string param_4;
    public string param_5;
    public int unlock_level;
    public string url;

    /// <summary>
    /// Declared as an auto-property, unlike the plain fields around it.
    /// </summary>
    public int referral_key { get; set; }
}

[Serializable]
public class PacketDataOption
{
	public string option_id;
	public string option_value;
}
