/*
 * Declares the data classes that hold this game's packet payloads: request, response and spec
 * records for the store, events, messages, friends, leagues and gameplay sync. Many classes derive
 * from PacketDataBase and carry a PacketDataGamePlayInfo myinfo field. Larger responses nest the
 * smaller classes; for example PacketDataGameInfo holds a PacketDataGameInfoSubSpec and a
 * PacketDataUser, which in turn holds lists of friend, level and bonus records. Every constructor
 * is empty, so reference fields start null and numbers start at zero until something assigns them.
 * Only two classes have behavior: a countdown in PacketDataSpecificLevelBonus and a priority pick
 * over message slots in PacketDataMessageCenterSub.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region MemberData and Packet Classes
// Member Data Classes

 
#region Levelup Claim Reward Class
[Serializable]
public class PacketDataClaimSpecificLevelBonus : PacketDataBase
{
    /// <summary>
    /// This is the only field of the level-bonus claim payload. The empty constructor leaves it
    /// null until it is assigned, so check it before use.
    /// </summary>
    public PacketDataGamePlayInfo myinfo;
   
    public PacketDataClaimSpecificLevelBonus()
    {
       
    }
}
#endregion
#region [Store] Subscription info
/// <summary>
/// item holds the granted subscription rows, while add_coin and add_life are separate integer
/// amounts outside that array.
/// </summary>
[Serializable]
public class PacketDataBuySubscription : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataSpecSubscriptionItemList[] item;
    /// <summary>
    /// These four counters share one declaration and each defaults to 0, so these fields alone
    /// cannot tell an explicit 0 from an unset value.
    /// </summary>
    public int add_coin, add_life, subscription_index, is_today_rewarded_count;
    
    public PacketDataBuySubscription()
    {

    }
}
/// <summary>
/// is_today_rewarded_count also appears in PacketDataBuySubscription and
/// PacketDataUserSubscription, so the three classes carry that counter under the same field name.
/// The reward itself is nested in reward_info.
/// </summary>
[Serializable]
public class PacketDataGetSubscriptionReward : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataGetSubscriptionRewardInfo reward_info;
    public int is_today_rewarded_count;

    public PacketDataGetSubscriptionReward()
    {

    }
}
/// <summary>
/// This is a plain nested record, not a PacketDataBase subclass. In this file it appears only as
/// PacketDataGetSubscriptionReward.reward_info.
/// </summary>
[Serializable]
public class PacketDataGetSubscriptionRewardInfo
{
    public PacketDataSpecSubscriptionItemList[] item;
    public int add_coin;

    public PacketDataGetSubscriptionRewardInfo()
    {

    }
}
#endregion

#region [Store] Package Info
/// <summary>
/// cs is a PacketDataCohortSale, the same type used by PacketDataUser.cohort and
/// PacketDataUseItem.cs. item uses the same row type as PacketDataSpecPackage.list.
/// </summary>
[Serializable]
public class PacketDataBuyPackage : PacketDataBase
{
    public PacketDataCohortSale cs;
    public PacketDataSepcPackageItemList[] item;
    public PacketDataGamePlayInfo myinfo;
	public int user_coupon, add_coin, add_life, add_coupon;
	
	public PacketDataBuyPackage()
	{
		
	}
}
/// <summary>
/// PacketDataBuyCohort, PacketDataBuyCoinTutorial and PacketDataRatingReward share one shape: a
/// PacketDataBase subclass whose only own field is myinfo.
/// </summary>
[Serializable]
public class PacketDataBuyCohort : PacketDataBase
{
	public PacketDataGamePlayInfo myinfo;
	public PacketDataBuyCohort()
	{
		
	}
}
#endregion

#region Buy Coin Tutorial
[Serializable]
public class PacketDataBuyCoinTutorial : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataBuyCoinTutorial()
    {

    }
}
#endregion

#region Rating

[Serializable]
public class PacketDataRatingReward : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataRatingReward()
    {

    }
}

/// <summary>
/// PacketDataOnlyMyInfo and PacketDataGenericUserinfo declare identical fields, so the same payload
/// fits either one. They differ only by type name.
/// </summary>
[Serializable]
public class PacketDataOnlyMyInfo : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataOnlyMyInfo()
    {

    }
}

[Serializable]
public class PacketDataGenericUserinfo : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataGenericUserinfo()
    {

    }
}

#endregion

/// <summary>
/// This plain spec record mixes one float, token_probability, with int fields; all of them start at
/// zero.
/// </summary>
[Serializable]
public class PacketDataSpecEpisode
{
    public int episode;
    public int version;
    public float token_probability;
    public int max_token;
    public PacketDataSpecEpisode()
    {
        
    }
}

/// <summary>
/// There are two separate price pairs, org_price/price and org_ios_price/ios_price. Nothing in this
/// class picks between them, so the caller must read the field it needs.
/// </summary>
[Serializable]
public class PacketDataSpecSubscription
{
    public PacketDataSpecSubscriptionItemList[] list;
    public float org_price;
    public float price;
    public float org_ios_price;
    public float ios_price;
    public float rate;
    public int ss_idx;
    public string ss_name;

    public PacketDataSpecSubscription()
    {

    }
}

/// <summary>
/// This mirrors PacketDataSpecSubscription without the second price pair. Its rows are
/// PacketDataSepcPackageItemList entries rather than subscription rows.
/// </summary>
[Serializable]
public class PacketDataSpecPackage
{
    public PacketDataSepcPackageItemList[] list;
    public float org_price;
    public float price;
    public float rate;
    public int sp_idx;
    public string sp_name;
    
	public PacketDataSpecPackage()
	{
		
	}
}

#region Class PacketDataSpecQuest & Data
/// <summary>
/// Rewards use two fixed slots, reward_1/reward_value_1 and reward_2/reward_value_2, rather than an
/// array. is_use is an int, not a bool.
/// </summary>
[Serializable]
public class PacketDataSpecQuest
{
    public int id;
    public int kind;
    public int category;
    public int clear_type;
    public int clear_num;
    public int restriction;
    public int reward_1;
    public int reward_value_1;
    public int reward_2;
    public int reward_value_2;
    public int is_use;
    /// <summary>
    /// NonSerialized excludes questType from serialization, so a freshly read instance holds the
    /// default QuestType until code sets it.
    /// </summary>
    [NonSerialized] public QuestType questType;

    public PacketDataSpecQuest()
    {
    }
}
#endregion

#region [Store] ItemList
/// <summary>
/// This row shares r_cnt, r_idx and r_type with PacketDataSepcPackageItemList, but its fourth field
/// is p_type where that class has a_cnt. The two row types are not interchangeable.
/// </summary>
[Serializable]
public class PacketDataSpecSubscriptionItemList
{
    public int r_cnt;
    public int r_idx;
    public int r_type;
    public int p_type;

    public PacketDataSpecSubscriptionItemList()
    {
       
    }
}

[Serializable]
public class PacketDataSepcPackageItemList
{
    public int r_cnt;
    public int r_idx;
    public int r_type;
    public int a_cnt;
    
	public PacketDataSepcPackageItemList()
	{
		
	}
}
#endregion

[Serializable]
public class PacketDataUserInfoSpec
{
    public int end_slide;
    /// <summary>
    /// item is typed object, so it has no declared shape here and any reader must cast or inspect
    /// it.
    /// </summary>
    public object item;
    public int type;
    
	public PacketDataUserInfoSpec()
	{
		
	}
}

/// <summary>
/// This is the user record nested under PacketDataGameInfo.User and PacketDataDailySpinReward.User.
/// None of its lists or nested objects is created by the constructor, so each stays null until
/// assigned.
/// </summary>
[Serializable]
public class PacketDataUser
{
    public int ads_count;
    public List<PacketDataAppFriend> App_Friends;
    /// <summary>
    /// Like PacketDataUserInfoSpec.item, bonus_game is typed object and carries no declared
    /// structure.
    /// </summary>
    public object bonus_game;
    public List<PacketDataBonusKeyInfo> bonus_key;
    public PacketDataCohortSale cohort;
    public PacketDataUserDailyRewardStatus daily_reward;
    public PacketDataUserDailySpinRewardStatus daily_spin_reward;
    public PacketDataUserExtra extra;
    public int FB_Login;
    public List<PacketDataLevelInfo> Game;
    public List<PacketDataUserFriendHelpData> help_msg;
    public PacketDataGamePlayInfo Info;
    public PacketDataUserAdNetwork Install_Source;
    public PacketDataUserInfoSpec Spec;
    public List<PacketDataSpecificLevelBonus> special;
    public PacketDataUserInfoTutorial tutorial;
    public int overlap_ad_id_count;
	public PacketDataUserSubscription subscription;
    /// <summary>
    /// These two lists share the PacketDataFriend element type, the same one
    /// PacketDataFriendList.friend_list uses. Both start null.
    /// </summary>
    public List<PacketDataFriend> recommend_friend_list, friend_list;
    public PacketDataGuestInfo my_guest_info;
    public int friend_accept_count;

    public PacketDataUser()
    {
    }

}
[Serializable]
public class PacketDataUserSubscription
{
    public int is_today_rewarded_count;
    public int subscription_index;
    public List<PacketDataSpecSubscriptionItemList> reward_list;

    public PacketDataUserSubscription()
    {

    }
}
[Serializable]
public class PacketDataUserExtra
{
    public int is_tree_tutorial;
    public int last_pay_lid;
    public int league;
    public int coppa_status;
    public int is_agree_friend;

    public PacketDataUserExtra()
    {
       
    }
}

[Serializable]
public class PacketDataUserAdNetwork
{
    public string publisher_name;
    public string publisher_subname;

    public PacketDataUserAdNetwork()
    {
    }
}

[Serializable]
public class PacketDataUserInfoTutorial
{
    public int life;
    public int move;

    public PacketDataUserInfoTutorial()
    {
    }
}

/// <summary>
/// This is the only class here with an initialized DateTime. Every instance records the local time
/// when it is constructed, and GetRemainTime counts down from that moment.
/// </summary>
[Serializable]
public class PacketDataSpecificLevelBonus
{
    /// <summary>
    /// DateTime.Now is local time, so changing the device clock after construction shifts the
    /// computed remaining time by the same amount.
    /// </summary>
    public System.DateTime timeStarted = DateTime.Now;
    public int gid;
    public int is_reward;
    public int remain_time;
    public PacketDataSpecificLevelBonus()
    {
    }

    /// <summary>
    /// Subtracts the whole seconds elapsed since timeStarted from remain_time and clamps the result
    /// at 0. For example, with remain_time 300 and 120.7 s elapsed it returns 180; after 400 s it
    /// returns Max(0, -100) = 0.
    /// </summary>
    public int GetRemainTime()
    {
        // The (int) cast truncates toward zero, so 59.9 elapsed seconds count as 59, and the
        // result can stay one second high until the next whole second passes.
        return Mathf.Max(0, remain_time - (int)((System.DateTime.Now - timeStarted).TotalSeconds));
    }
    
}

[Serializable]
public class PacketDataBonusLevelInfo
{
    public int gid;
    public int key_type;
    public int star_point;
    public int success_count;
    public int try_count;

    public PacketDataBonusLevelInfo()
    {
    }
}

[Serializable]
public class PacketDataUserFriendHelpData
{
    public int best_score;
    public string f_uid;
    public int gid;

    public PacketDataUserFriendHelpData()
    {
    }
}

/// <summary>
/// Three reward id/count pairs are kept as numbered fields (_1 to _3) rather than an array, so code
/// reading them must name each slot.
/// </summary>
[Serializable]
public class PacketDataGameLevelReward
{
    public int gid;
    public int reward_cnt_1;
    public int reward_cnt_2;
    public int reward_cnt_3;
    public int reward_id_1;
    public int reward_id_2;
    public int reward_id_3;

    public PacketDataGameLevelReward()
    {
    }
}

#region [Event]
/// <summary>
/// This holds the event fields of a game-end result: the event type plus two coupon integers.
/// </summary>
[Serializable]
public class PacketDataEventInGameEnd
{
    public int event_type;
    public int user_coupon, user_coupon_score;

    public PacketDataEventInGameEnd()
    {
        
    }
}
/// <summary>
/// etc_info is free text with no declared structure; the typed event data sits in event_info.
/// </summary>
[Serializable]
public class PacketDataEvent
{
    public int event_type;
    public string event_name;
    public string etc_info;
    public PacketDataEventInfo event_info;
    public PacketDataEvent()
    {

    }
}

/// <summary>
/// This one class carries fields for several kinds of event. The constructor creates no arrays, so
/// each array is null until assigned, not empty.
/// </summary>
[Serializable]
public class PacketDataEventInfo
{
    public int remain_time, end_time;
    public int user_coupon, user_coupon_score, user_deco_score;
    public int free_coin;
    public int user_tier;
    public int user_spin_count;
    public int lovely_friend_action_count;
    public PacketDataEventSaleInfo sale_info_1, sale_info_2;
    public PacketDataEventStoreInfo[] store_info;
    public PacketDataEventSpinInfo[] spin_info;
    public PacketDataSpinPrice[] spin_price;
    public PacketDataDecoGachaPrice[] deco_gacha_price;
    public PacketDataGiftBoxInfo[] gift_box_info;
    public PacketDataDeco[] user_deco_list;
    public PacketDataEventOpenGiftBoxItem[] tutorial_item_list;
    public PacketDataEventSpinPriceGauge[] spin_price_gauge;
    /// <summary>
    /// These three *_yn fields are strings, not bools. Checks on them compare text, and each is
    /// null when unset.
    /// </summary>
    public string valentine_user_tutorial_yn;
    public string seasonal_user_tutorial_yn;
    public string user_tutorial_yn;
    public int is_agree_friend;

    public PacketDataEventInfo()
    {

    }
}

/// <summary>
/// Four int fields share one declaration; user_deco_list in PacketDataEventInfo and
/// PacketDataEventOpenGiftBox holds arrays of this type.
/// </summary>
[Serializable]
public class PacketDataDeco
{
    public int tid, did, score_type, score;

    public PacketDataDeco()
    {
    }
}

[Serializable]
public class PacketDataGiftBoxInfo
{
    public int gid, tier_type, giftbox_type, open_score, coin, coupon;

    public PacketDataGiftBoxInfo()
    {
    }
}

[Serializable]
public class PacketDataDecoGachaPrice
{
    public int tier_type, open_coupon, retry_coupon, retry_coin;

    public PacketDataDecoGachaPrice()
    {
    }
}

/// <summary>
/// multiple_10_count sits next to multiple_10_price, but no code here links the two values; they
/// are independent fields.
/// </summary>
[Serializable]
public class PacketDataSpinPrice
{
    public int tier_type, multiple_2_price, multiple_10_price, multiple_10_count, coupon_price;

    public PacketDataSpinPrice()
    {

    }
}

[Serializable]
public class PacketDataEventSaleInfo
{
    public int sp_idx;
    public string sp_name;
    public int org_price;
    public int price;

    public PacketDataEventSaleInfo()
    {

    }
}

/// <summary>
/// Up to three item/amount pairs are fixed numbered fields, and each pair defaults to 0/0 when
/// unset.
/// </summary>
[Serializable]
public class PacketDataEventStoreInfo
{
    public int sid;
    public int tier;
    public int iid_1, amount_1;
    public int iid_2, amount_2;
    public int iid_3, amount_3;
    public int price_coin, price_coupon;

    public PacketDataEventStoreInfo()
    {
    }
}

/// <summary>
/// The spin reward slots follow the same three-pair numbered layout as the store info rows.
/// </summary>
[Serializable]
public class PacketDataEventSpinInfo
{
    public int spin_type;
    public int spin_no;
    public int amount;
    public int reward_index_1;
    public int reward_amount_1;
    public int reward_index_2;
    public int reward_amount_2;
    public int reward_index_3;
    public int reward_amount_3;

    public PacketDataEventSpinInfo()
    {
    }
}

[Serializable]
public class PacketDataEventSpinPriceGauge
{
    public int tier_type;
    public int coin_price;
    public int gauge_max;

    public PacketDataEventSpinPriceGauge()
    {
        
    }
}

/// <summary>
/// Dates and times are plain ints here. This class does not compute against them; it only stores
/// them.
/// </summary>
[Serializable]
public class PacketDataUserDailyRewardStatus
{
    public int buff_id;
    public int buff_time; 
    public int days;
    public int gain;
    public int next_date;
    public int reward_date;
    public int table;

    public PacketDataUserDailyRewardStatus()
    {
    }
}

[Serializable]
public class PacketDataUserDailySpinRewardStatus
{
    public int active_time;
    public int gain;
    public int left_time;
    public int reward_type;
    public int rid;

    public PacketDataUserDailySpinRewardStatus()
    {
    }
}
#endregion

/// <summary>
/// This pairs the shared spec data (Spec) with the user record (User). Each is null until assigned.
/// </summary>
[Serializable]
public class PacketDataGameInfo : PacketDataBase
{
    public PacketDataGameInfoSubSpec Spec;
    public PacketDataUser User;

    public PacketDataGameInfo()
    {
    }
}

/// <summary>
/// Several pack index ints sit next to typed arrays of daily reward, spin reward, option and event
/// records.
/// </summary>
[Serializable]
public class PacketDataGameInfoSubSpec
{
    public PacketDataGameLevelReward[] bonus_reward;
    public PacketDataTableDailyReward[] daily_reward;
    public PacketDataTableDailySpinReward[] daily_spin_reward;
    public PacketDataOption[] tail_option;
    public PacketDataEvent[] event_list;
    public int starter_pack_idx;
    public int life_pack_idx;
    public int water_pack_idx;
    public int star_pack_idx;
    public int tree_pack_idx;
    public int subscription_idx;
    public string title_loader_bundle_name;

    public PacketDataGameInfoSubSpec()
    {
    }
}

[Serializable]
public class PacketDataTableDailyReward
{
    public int item_group;
    public int item_idx;
    public int reward_count;
    public int reward_seq;
    public int reward_time;
    public int reward_type;
    public int rid;

    public PacketDataTableDailyReward()
    {
    }
}

[Serializable]
public class PacketDataTableDailySpinReward
{
    public int item_group;
    public int item_idx;
    public int item_order;
    public int reward_count;
    public int reward_time;
    public int rid;

    public PacketDataTableDailySpinReward()
    {
    }
}
#endregion

#region Exchange Coupon
/// <summary>
/// reward_info is an array of PacketDataExchangeCouponReward; user_coupon is a separate int on the
/// same payload.
/// </summary>
[Serializable]
public class PacketDataExchangeCoupon : PacketDataBase
{
    public PacketDataExchangeCouponReward[] reward_info;
    public PacketDataGamePlayInfo myinfo;
    public int user_coupon;

    public PacketDataExchangeCoupon()
    {

    }
}
#endregion

#region Event Gift Box
/// <summary>
/// This returns one opened item, whereas PacketDataEventGiftBox returns item_list, an array of the
/// same item type.
/// </summary>
[Serializable]
public class PacketDataEventOpenGiftBox : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataEventOpenGiftBoxItem item;
    public PacketDataDeco[] user_deco_list;
    public int user_deco_score, user_coupon, table_no;

    public PacketDataEventOpenGiftBox()
    {

    }
}
#endregion

#region Tree Candy House Open
[Serializable]
public class PacketDataTreeCandyOpen : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;

    public PacketDataTreeCandyOpen()
    {

    }
}
#endregion

#region Event Gift Box Open All
[Serializable]
public class PacketDataEventGiftBox : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataEventOpenGiftBoxItem[] item_list;
    public int user_deco_score, user_coupon;

    public PacketDataEventGiftBox()
    {

    }
}

[Serializable]
public class PacketDataEventOpenGiftBoxItem
{
    public int reward_index, reward_amount;

    public PacketDataEventOpenGiftBoxItem()
    {

    }
}
#endregion

#region Event Deco Gacha
/// <summary>
/// All six result values are ints declared on one line, and each defaults to 0.
/// </summary>
[Serializable]
public class PacketDataEventDecoGacha : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public int score_type, user_deco_score, user_coupon_score, reward_did, reward_score, user_coupon;

    public PacketDataEventDecoGacha()
    {

    }
}
#endregion

#region Valentine Tutorial Complete
[Serializable]
public class PacketDataValentineTutorialComplete : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public string user_tutorial_yn;

    public PacketDataValentineTutorialComplete()
    {

    }
}
#endregion

#region Common Season Event Spin
/// <summary>
/// This shares reward_list's element type with PacketDataValentineEventSpin but adds user_coupon
/// and a tutorial flag string.
/// </summary>
[Serializable]
public class PacketDataCommonSeasonEventSpin : PacketDataBase
{
    public PacketDataEventValentineSpinReward[] reward_list;
    public PacketDataGamePlayInfo myinfo;
    public int spin_no, user_coupon;
    public string seasonal_user_tutorial_yn;

    public PacketDataCommonSeasonEventSpin()
    {

    }
}
#endregion

#region Valentine Event Spin
[Serializable]
public class PacketDataValentineEventSpin : PacketDataBase
{
    public PacketDataEventValentineSpinReward[] reward_list;
    public PacketDataGamePlayInfo myinfo;
    public int spin_no;
    public int lovely_friend_action_count;

    public PacketDataValentineEventSpin()
    {

    }
}
#endregion

#region Lovely Friend Permission
/// <summary>
/// This is the only payload in this section that returns PacketDataUserExtra instead of myinfo.
/// </summary>
[Serializable]
public class PacketDataLovelyFriendPermission : PacketDataBase
{
    public PacketDataUserExtra user_extra;

    public PacketDataLovelyFriendPermission()
    {

    }
}
#endregion

#region Christmas Event Spin
[Serializable]
public class PacketDataChristmasEventSpin : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public int multiple, spin_no, reward_amount, user_coupon;

    public PacketDataChristmasEventSpin()
    {

    }
}
#endregion

#region Event Spin
[Serializable]
public class PacketDataEventSpin : PacketDataBase
{
    public PacketDataEventSpinReward spin_reward;
    public PacketDataGamePlayInfo myinfo;
    public int user_coupon, user_spin_count, free_coin;

    public PacketDataEventSpin()
    {

    }
}
#endregion

#region Step Spin Reward
[Serializable]
public class PacketDataStepSpinReward : PacketDataBase
{
    public PacketDataSpecStepSpinReward step_spin_reward;
    public PacketDataGamePlayInfo myinfo;

    public PacketDataStepSpinReward()
    {

    }
}
#endregion

[Serializable]
public class PacketDataDailyReward : PacketDataBase
{
    public PacketDataUserDailyRewardStatus daily_reward;
    public PacketDataGamePlayInfo myinfo;

    public PacketDataDailyReward()
    {
    }
}

[Serializable]
public class PacketDataDailySpinReward : PacketDataBase
{
    /// <summary>
    /// daily_spin_reward is a table row type (PacketDataTableDailySpinReward), not the user status
    /// type that PacketDataUser.daily_spin_reward uses.
    /// </summary>
    public PacketDataTableDailySpinReward daily_spin_reward;
    public PacketDataGamePlayInfo myinfo;
    public PacketDataUser User;

    public PacketDataDailySpinReward()
    {
    }
}

[Serializable]
public class PacketDataGachaReward : PacketDataBase
{
    public PacketDataGachaItemList[] item_list;

    public PacketDataGachaReward()
    {
    }
}

/// <summary>
/// This derives from PacketDataBase even though PacketDataGachaReward.item_list uses it as an array
/// element.
/// </summary>
[Serializable]
public class PacketDataGachaItemList : PacketDataBase
{
    public int item_id, reward_count;

    public PacketDataGachaItemList()
    {
    }
}

[Serializable]
public class PacketDataGachaResult : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;

    public PacketDataGachaResult()
    {
    }
}

/// <summary>
/// Five coin/rate pairs are separate numbered fields, written out of numeric order in the
/// declaration.
/// </summary>
[Serializable]
public class PacketDataCoinSale : PacketDataBase
{
    public int remain_time, coin_1, rate_1, rate_2, coin_2, coin_3, rate_3, coin_4, rate_4, coin_5, rate_5;

    public PacketDataCoinSale()
    {

    }
}

[Serializable]
public class PacketDataUseItem : PacketDataBase
{
    public PacketDataCohortSale cs;
    public PacketDataGamePlayInfo myinfo;

    public PacketDataUseItem()
    {
    }
}

/// <summary>
/// price is the only float here; the other cohort sale values are ints.
/// </summary>
[Serializable]
public class PacketDataCohortSale
{
    public int buy_time;
    public int cid;
    public int coin;
    public int coin_ori;
    public int is_type;
    public float price;
    public int rate;
    public int remain_time;
    public int set_flag;
    public int set_time;

    public PacketDataCohortSale()
    {
    }
}

[Serializable]
public class PacketDataLevelInfo
{
    public int best_score;
    public int gid;
    public int star_point;

    public PacketDataLevelInfo()
    {
    }
}

[Serializable]
public class PacketDataAppFriend
{
    public string fb_fname;
    public int gid;
    public int life_req_time;
    public int life_send_time;
    public int rlife_send_time;
    public int star_point;
    public string uid;
    public string wdate;

    public PacketDataAppFriend()
    {
    }
}

[Serializable]
public class PacketDataRankInfo
{
    public int score;
    public string uid;

    public PacketDataRankInfo()
    {
    }
}

[Serializable]
public class PacketDataRank : PacketDataBase
{
    public List<PacketDataRankInfo> rank;

    public PacketDataRank()
    {
    }
}

[Serializable]
public class PacketDataBuyItem : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;

    public PacketDataBuyItem()
    {
    }
}

[Serializable]
public class PacketDataAdReward : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;

    public PacketDataAdReward()
    {
    }
}

/// <summary>
/// s_uid here is a list of strings, while PacketDataReceiveMessageInfo.s_uid is a single string.
/// </summary>
[Serializable]
public class PacketDataSendMessageInfo : PacketDataBase
{
    public List<string> s_uid;
    public string type;

    public PacketDataSendMessageInfo()
    {
    }
}

[Serializable]
public class PacketDataDeleteReqHelpLevelMessage : PacketDataBase
{
    public string type;

    public PacketDataDeleteReqHelpLevelMessage()
    {
    }
}

/// <summary>
/// Each entry pairs a lang_key with a lang_value string and an int lang_scale. PacketDataLanguage
/// carries them as an array.
/// </summary>
[Serializable]
public class PacketDataLanguageData
{
    public string lang_key;
    public int lang_scale;
    public string lang_value;

    public PacketDataLanguageData()
    {
    }
}

[Serializable]
public class PacketDataLanguage : PacketDataBase
{
    public PacketDataLanguageData[] mobile_lang;

    public PacketDataLanguage()
    {
    }
}

[Serializable]
public class PacketDataReceiveMessageInfo : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public string s_uid;
    public string type;

    public PacketDataReceiveMessageInfo()
    {
    }
}

[Serializable]
public class PacketDataBonusKeyInfo
{
    public int bid;
    public string s_uid;

    public PacketDataBonusKeyInfo()
    {
    }
}

[Serializable]
public class PacketDataReceiveBonusLevelKey : PacketDataBase
{
    public List<PacketDataBonusKeyInfo> bonus_key;
    public PacketDataGamePlayInfo myinfo;
    public string type;

    public PacketDataReceiveBonusLevelKey()
    {
    }
}

[Serializable]
public class PacketDataMessageCenter : PacketDataBase
{
    public PacketDataMessageCenterHelpSub help;
    public List<PacketDataMessageCenterSub> msg;
    public PacketDataMessageCenterCS cs;

    public PacketDataMessageCenter()
    {
    }
}

/// <summary>
/// Four slots of the same PacketDataMessage type. The methods below treat a slot as present only
/// when it and its type are both non-null.
/// </summary>
[Serializable]
public class PacketDataMessageCenterSub
{
    public PacketDataMessage key, level, life, rlife;

    public PacketDataMessageCenterSub()
    {
    }

    /// <summary>
    /// Returns the first present slot in the fixed order level, life, rlife, key, so later slots
    /// are ignored when an earlier one qualifies.
    /// </summary>
    public PacketDataMessage GetValidItem()
    {// level > life > rlife > key
        // Only null is rejected, so a slot whose type is an empty string still counts as present
        // and is returned.
        if (level != null && level.type != null)
        {
            return level;
        }

        if (life != null && life.type != null)
        {
            return life;
        }

        if (rlife != null && rlife.type != null)
        {
            return rlife;
        }

        if (key != null && key.type != null)
        {
            return key;
        }
        
        // Returns null when all four slots are absent or have a null type, so callers must check
        // the result.
        return null;
    }

    /// <summary>
    /// Collects every present slot in the same order GetValidItem tries them, so the first element
    /// always equals GetValidItem's result. The list holds 0 to 4 items.
    /// </summary>
    public List<PacketDataMessage> GetValidItemList()
    {// level > life > rlife > key
        List<PacketDataMessage> list = new List<PacketDataMessage>();
        if (level != null && level.type != null)
        {
            list.Add(level);
        }

        if (life != null && life.type != null)
        {
            list.Add(life);
        }

        if (rlife != null && rlife.type != null)
        {
            list.Add(rlife);
        }

        if (key != null && key.type != null)
        {
            list.Add(key);
        }

        // The list is never null; when no slot qualifies it is empty.
        return list;
    }
}

[Serializable]
public class PacketDataMessageCenterHelpSub
{
    public List<PacketDataMessageHelp> level;

    public PacketDataMessageCenterHelpSub()
    {
    }
}

[Serializable]
public class PacketDataMessageCenterCS
{
    public List<PacketDataMessageCenterCSRewardInfo> rwd;

    public PacketDataMessageCenterCS()
    {
    }
}

[Serializable]
public class PacketDataMessageCenterCSRewardInfo
{
    public string action;
    public string type;
    public string send_uid;
    public string send_date;
    public PacketDataMessageCenterCSReward reward;

    public PacketDataMessageCenterCSRewardInfo()
    {
    }
}

[Serializable]
public class PacketDataMessageCenterCSReward
{
    public int idx;
    public int value;
    public int mid;
    public PacketDataMessageCenterCSReward()
    {
    }
}

/// <summary>
/// send_uid is a list here but a single string in PacketDataMessageHelp, even though both classes
/// also carry action, help and type.
/// </summary>
[Serializable]
public class PacketDataMessage
{
    public string action;
    public PacketDataHelpMessage help;
    public PacketDataMessageCenterCSReward cs;
    public List<string> send_uid;
    public string type;

    public PacketDataMessage()
    {
    }
}

[Serializable]
public class PacketDataMessageHelp
{
    public string action;
    public PacketDataHelpMessage help;
    public string send_uid;
    public string type;

    public PacketDataMessageHelp()
    {
    }
}

[Serializable]
public class PacketDataHelpMessage
{
    public int expire;
    public int gid;

    public PacketDataHelpMessage()
    {
    }
}

[Serializable]
public class PacketDataOpenGraphFriends : PacketDataBase
{
    public int neighbor_og;

    public PacketDataOpenGraphFriends()
    {
    }
}

[Serializable]
public class PacketDataOpenGraphInGameStart : PacketDataBase
{
    public int best_score;
    public int fail_count;
    public int star_point;
    public int success_count;
    public int try_count;

    public PacketDataOpenGraphInGameStart()
    {
    }
}

[Serializable]
public class PacketDataBonusGameStart : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataOpenGraphInBonusGameStart og;

    public PacketDataBonusGameStart()
    {
    }
}

[Serializable]
public class PacketDataBonusGameEnd : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public int star_point;

    public PacketDataBonusGameEnd()
    {
    }
}

/// <summary>
/// This has the same fields as PacketDataOpenGraphInGameStart plus key_type.
/// </summary>
[Serializable]
public class PacketDataOpenGraphInBonusGameStart : PacketDataBase
{
    public int best_score;
    public int fail_count;
    public int key_type;
    public int star_point;
    public int success_count;
    public int try_count;

    public PacketDataOpenGraphInBonusGameStart()
    {
    }
}

/// <summary>
/// pt has a field initializer, so every new instance carries this class's fixed value with no
/// caller action. Each sync class sets a different default.
/// </summary>
[Serializable]
public class PacketDataSyncGameStart
{
    public int gid;
    public string pt = "gs";

    public PacketDataSyncGameStart()
    {
    }
}

[Serializable]
public class PacketDataSyncGameEnd
{
    public int gid;
    public int move;
    public int result;
    public int result_reason;
    public int score;
    public int star_point;
    public int event_type;
    public int event_coupon;
    public int is_move;    
    /// <summary>
    /// A default that differs from the other sync classes, set the same way by initializer.
    /// </summary>
    public string pt = "ge";

    public PacketDataSyncGameEnd()
    {
    }
}

[Serializable]
public class PacketDataSyncUseItem
{
    public int gid;
    public int iid;
    public int use_cnt;
    /// <summary>
    /// Same pattern; assigning another value to pt replaces this default for that instance.
    /// </summary>
    public string pt = "ui";

    public PacketDataSyncUseItem()
    {
    }
}

/// <summary>
/// gids is one string rather than an array. Rewards use four numbered kind/count slots plus a
/// separate middle reward pair.
/// </summary>
[Serializable]
public class PacketDataOneCoinChallenge : PacketDataBase
{
    public int oid;
    public int remain_time;
    public int max_token;
    public int dungeon_period;
    public string gids;
    public int reward_kind_1;
    public int reward_kind_2;
    public int reward_kind_3;
    public int reward_kind_4;
    public int reward_count_1;
    public int reward_count_2;
    public int reward_count_3;
    public int reward_count_4;
    public int middle_reward_kind;
    public int middle_reward_count;

    public PacketDataOneCoinChallenge()
    {
    }
}

[Serializable]
public class PacketDataAppEvent : PacketDataBase
{
    public PacketDataAppEventInfo app_event;

    public PacketDataAppEvent()
    {
    }
}

/// <summary>
/// This derives from PacketDataBase and is also nested as PacketDataUser.my_guest_info.
/// </summary>
[Serializable]
public class PacketDataGuestInfo : PacketDataBase
{
	public int name_no;	
	public string name;

    public PacketDataGuestInfo()
    {
    }
}

#region Friend Information Classes 
[Serializable]
public class PacketDataFriendStatus : PacketDataBase
{
    public int lovely_friend_action_count;
    public int friend_max_count, friend_count, friend_accept_count;
    public PacketDataGamePlayInfo myinfo;

    public PacketDataFriendStatus()
    {

    }
}

[Serializable]
public class PacketDataFriendList : PacketDataBase
{
    public List<PacketDataFriend> friend_list;
    public PacketDataGamePlayInfo myinfo;
    public int friend_max_count, friend_count, friend_accept_count;

    public PacketDataFriendList()
    {
    }
}

/// <summary>
/// This covers the fields of PacketDataAppFriend except fb_fname, and adds name, description,
/// status and login fields.
/// </summary>
[Serializable]
public class PacketDataFriend
{
    public string uid;
    public int name_no;
    public int desc_no;
    public string name;
    public string desc;
    public int status;
    public int login_type;
    public int gid;
    public int life_req_time;
    public int life_send_time;
    public int rlife_send_time;
    public int star_point;
    public string wdate;

    public PacketDataFriend()
    {
    }
}
#endregion

#region League Information Classes
[Serializable]
public class PacketDataLeagueInfo : PacketDataBase
{
    public PacketDataLeague league;
    public PacketDataGamePlayInfo myinfo;
    public PacketDataLeagueInfo()
    {
    }
}

/// <summary>
/// info is a PacketDataInfo, the same type PacketDataLeagueResultItem.info uses. cookies holds
/// per-user entries and starts null.
/// </summary>
[Serializable]
public class PacketDataLeague
{
    public int rewarded_later;
    public PacketDataInfo info;
    public List<PacketDataCookies> cookies;
    public PacketDataLeague()
    {
    }
}

[Serializable]
public class PacketDataInfo
{
    public int lid;
    public int user_count;
    public int start_day;
    public int rising_condition;
    public int remain_time;
    public int cookie;
    public int is_first;    
    public PacketDataInfo()
    {
    }
}

[Serializable]
public class PacketDataCookies
{
    public string uid;
    public int cookie;
    public int is_fb_login;
    public string name;
    public PacketDataCookies()
    {
    }
}

[Serializable]
public class PacketDataLeagueResult : PacketDataBase
{
    public PacketDataLeagueResultItem league_result;
    public PacketDataLeagueResult()
    {
    }
}

[Serializable]
public class PacketDataLeagueResultItem
{
    public PacketDataInfo info;
    public int status;
    public int league;
    public int rank;
    public string start_date;
    public int is_raising;
    public int is_reward;    
    public int start_level;
    public int total_user;
    public int demote;
    public int cookie;
    public PacketDataLeagueResultItem()
    {
    }
}
#endregion

#region Reward Promotion
/// <summary>
/// league_info has the same type as PacketDataLeagueInfo.league, so the two payloads share one
/// league structure.
/// </summary>
[Serializable]
public class PacketDataLeagueReward : PacketDataBase
{
    public PacketDataLeague league_info;
    public PacketDataGamePlayInfo myinfo;

    public PacketDataLeagueReward()
    {
    }
}
#endregion





/// <summary>
/// Each reward has a matching is_reward_* flag and *_count field, stored as separate ints.
/// </summary>
[Serializable]
public class PacketDataAmazonRewardInfo : PacketDataBase
{
    public int is_new_member;
    public int remain_time;
    public int is_reward_candyhouse;
    public int is_reward_dailybonuslevel;
    public int is_reward_newplayer;
    public int candyhouse_count;
    public int dailybonuslevel_count;
    public int newplayer_count;
    public PacketDataAmazonRewardInfo()
    {
    }
    
}

/// <summary>
/// The only field is a string, reward_notification_url, which this class stores but does not use.
/// </summary>
[Serializable]
public class PacketDataAmazonReward : PacketDataBase
{
    public string reward_notification_url;
    public PacketDataAmazonReward()
    {
    }

}
