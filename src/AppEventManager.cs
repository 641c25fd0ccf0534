/*
 * Builds analytics payloads for seasonal game events (Valentine friends and spins, Christmas
 * coupons and gachas, named seasonal spins, Black Friday shop and spins, and the step spin) and
 * passes each one to SendAppEvent with an event name and a float value. Every sender creates a
 * fresh dictionary and fills shared keys through AppEventCommonParameters.SetParam or
 * SetParamIncGID. It then adds event-specific keys, often read from PlayerDataManager or the
 * current season event data in ServerDataTable. Most Christmas, seasonal and Black Friday senders
 * return without sending when no season event data exists. Small helpers turn server tiers,
 * indices and spin counters into the label strings the payloads carry.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class AppEventManager : MonoSingleton<AppEventManager>
{
	
	/// <summary>
	/// Logs one Valentine accept-users popup. FROM_WHERE records whether a button opened the popup
	/// or it appeared on its own, and POPUP_COUNT is passed through unchanged. For example,
	/// isButtonOpen false with popupCount 3 gives FROM_WHERE "Auto" and POPUP_COUNT 3.
	/// </summary>
	public void SendAppEventValentineAcceptUsers(bool isButtonOpen, int popupCount)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		// Common keys are written first. The direct indexer assignments below replace any value
		// already stored under the same key instead of throwing, so if a key is shared, the
		// event-specific value wins.
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);		//	UID		
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);	//	레벨
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);  //	스테이지
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);			//	로그인 플랫폼
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);                       //  Platform
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);                 //  Time stamp day
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);       //	Time stamp in a day

        // GetValentinePlayerTier lives in another part of this partial class, and its result is
        // stored under the same PLAYER_TIER key that the Christmas and seasonal senders use.
        param["PLAYER_TIER"] = GetValentinePlayerTier(); // 사용된 휘장 필드

        // Only the boolean decides the label. The popup count has no effect on it.
        if (isButtonOpen == true)
	    {
	        param["FROM_WHERE"] = "Button"; // Popup이 왜 뜨는지
	    }
	    else
	    {
	        param["FROM_WHERE"] = "Auto";
	    }
	    // Stored as an int, not converted to a string.
	    param["POPUP_COUNT"] = popupCount;

	    // The numeric value handed to SendAppEvent is a constant 1 and does not depend on
	    // popupCount.
	    float param_param = 1f;

        SendAppEvent("VALENTINE_ACCEPT_USERS_M", param_param, param);


	}

    /// <summary>
    /// Logs a Valentine friends-call action. It adds the game-friend count from the common
    /// parameters, the lovely-friend count and the number of calls passed in by the caller.
    /// </summary>
    public void SendAppEventValentineFriendsCall(int how_many_call)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_NUMBER_OF_GAME_FRIENDS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);

        // A null lovelyFriend_list is reported as 0 instead of throwing. The count is taken when
        // this method runs, so it reflects the list at that moment.
        param["PLAYER_NUMBER_OF_LOVELY_FRIENDS"] = (PlayerDataManager.Instance.lovelyFriend_list != null) ? PlayerDataManager.Instance.lovelyFriend_list.Count : 0;
        param["PLAYER_TIER"] = GetValentinePlayerTier();
        param["HOW_MANY_CALLS"] = how_many_call;

        float param_param = 1f;

        SendAppEvent("VALENTINE_FRIENDS_CALL_M", param_param, param);

    }

    /// <summary>
    /// Builds the same payload as SendAppEventValentineFriendsCall. Only the event name and the
    /// HOW_MANY_ACCEPT_REQUEST key holding how_many_accept differ.
    /// </summary>
    public void SendAppEventValentineFriendsAccept(int how_many_accept)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_NUMBER_OF_GAME_FRIENDS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);

        param["PLAYER_NUMBER_OF_LOVELY_FRIENDS"] = (PlayerDataManager.Instance.lovelyFriend_list != null) ? PlayerDataManager.Instance.lovelyFriend_list.Count : 0;
        param["PLAYER_TIER"] = GetValentinePlayerTier();
        param["HOW_MANY_ACCEPT_REQUEST"] = how_many_accept;

        float param_param = 1f;

        SendAppEvent("VALENTINE_FRIENDS_ACCEPT_M", param_param, param);

    }

    /// <summary>
    /// Logs a collected Valentine spin reward. It describes the reward through three helpers keyed
    /// by rewardItemIndex, records the spin counters the caller supplies, and classifies the spin
    /// as free or coin from spinPrice.
    /// </summary>
    public void SendAppEventValentineSpinCollected(int how_many_request, int spinPrice, int spinResult, 
        ServerItemIndex rewardItemIndex, int rewardItemCount, int spinCount)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        //공통
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);
		AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_NUMBER_OF_GAME_FRIENDS);
		param["PLAYER_NUMBER_OF_LOVELY_FRIENDS"] = (PlayerDataManager.Instance.lovelyFriend_list != null) ? PlayerDataManager.Instance.lovelyFriend_list.Count : 0;
        param["PLAYER_TIER"] = GetValentinePlayerTier();
		// The same rewardItemIndex feeds three descriptions: a reward type (with the true flag),
		// the index's internal name, and a specific form that also uses rewardItemCount. The last
		// argument is 0 here, in the slot where the step-spin sender passes buffTime.
		param["REWARD_TYPE"] = AppEventCommonParameters.GetServerItemRewardType(rewardItemIndex, true);
		param["REWARD_TYPE_INTERNAL_KEY"] = AppEventCommonParameters.GetServerItemIndexName(rewardItemIndex);
		param["REWARD_TYPE_SPECIFIC"] = AppEventCommonParameters.GetServerItemRewardTypeSpecific(rewardItemIndex, rewardItemCount, 0);
		// HOW_MANY_CALLS reuses the key name from the friends-call event, but here it carries
		// how_many_request.
		param["HOW_MANY_CALLS"] = how_many_request;
		param["EVENT_SPIN_COUNT"] = spinCount;
		param["SPIN_TABLE_INDEX"] = spinResult;
		// Zero and negative prices both count as FREE. For example, spinPrice 0 gives "FREE" and
		// spinPrice 5 gives "COIN".
		if (spinPrice <= 0)
		{
			param["EVENT_SPIN_TYPE"] = "FREE";
		}
		else
		{
			param["EVENT_SPIN_TYPE"] = "COIN";
		}
        float param_param = 1f;

        SendAppEvent("VALENTINE_SPIN_COLLECTED_M", param_param, param);
    }

    //Christmas
    public string GetChristmasPlayerTier()  // key: PLAYER_TIER
    {
        // Maps the season event's user_tier to a label. Tier 2 gives "NO PAYER >= 50", 3 gives
        // "PAYER < 50" and 4 gives "PAYER >= 50". Any other value, such as 1 or 0, keeps the
        // initial label. It reads event_info without a null check of its own, and the senders in
        // this file that call it null-check the season data first.
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        string playerTier = "NO PAYER < 50";
        if (seasonEventData.event_info.user_tier == 2)
        {
            playerTier = "NO PAYER >= 50";
        }
        else if (seasonEventData.event_info.user_tier == 3)
        {
            playerTier = "PAYER < 50";
        }
        else if (seasonEventData.event_info.user_tier == 4)
        {
            playerTier = "PAYER >= 50";
        }

        return playerTier;
    }

    //	ID	Event Name    이름	Description    설명
    //	21	CHRISTMAS_COUPON_EARNED_M	쿠폰 획득	Log when user earns coupons
    public void SendAppEventChristmasCouponEarned(int gid, int addCoupon, ItemEarnedBy earnedBy)
    {
        // When no season event is active, the method returns before building anything, so no event
        // is sent.
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        if (seasonEventData == null)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        // The stage, level and first-clear values are worked out from the gid of the stage the
        // coupons came from. The previously-cleared count uses the plain SetParam form without a
        // gid.
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.STAGE_NUMBER, gid);
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.LEVEL_NUMBER, gid);
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.IS_FIRST_CLEAR, gid);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PREVIOUSLY_CLEARED_COUNT);

        param["PLAYER_TIER"] = GetChristmasPlayerTier();
        // The enum name of earnedBy goes through GetLogTypeString before it is stored, so the
        // logged text comes from that helper, not the raw enum name.
        param["INGAME_COUPON_EARNED_TYPE"] = GetLogTypeString(earnedBy.ToString());

        int resultAddCoupon = addCoupon;

        // 인게임 쿠폰 획득 WHO 가 크리스마스 스핀 계열 일때 스핀 결과로 늘어난 쿠폰을 뺀 나머지를 넣어줌.
        if (earnedBy == ItemEarnedBy.Christmas_Spin_X1 ||
            earnedBy == ItemEarnedBy.Christmas_Spin_X2 ||
            earnedBy == ItemEarnedBy.Christmas_Spin_X10)
        {
            // Clamped at zero so the logged amount never goes negative. For example, addCoupon 12
            // with IngameCoupon 5 logs 7, while addCoupon 12 with IngameCoupon 15 logs 0 instead
            // of -3. Other earnedBy values keep addCoupon as given.
            resultAddCoupon = Mathf.Max(0, addCoupon - ContentsEventManager.Instance.IngameCoupon);
        }

        // 빼기 처리
        param["CHRISTMAS_COUPON_AMOUNT"] = resultAddCoupon;
        // Stored straight from PlayerDataManager.Instance.isMove with no conversion.
        param["RETRY_COUNT"] = PlayerDataManager.Instance.isMove;

        // The event value is the adjusted coupon count, so it always equals
        // CHRISTMAS_COUPON_AMOUNT and not the raw addCoupon.
        float param_param = resultAddCoupon;

        SendAppEvent("CHRISTMAS_COUPON_EARNED_M", param_param, param);
    }

    // ID	Event Name	    이름	Description	설명
    // 22	CHRISTMAS_DECO_GACHA_M	크리스마스 트리 가챠	Log when player finish triple spin in Xmas Tree Game
    public void SendAppEventChristmasDecoGacha(int decoIndex, int decoScore, string gachaType, string gachaCurrencyType, int gachaCurrencyAmount, int gachaCount)
    {
        // --- 2014년 겨울 이벤트 관련한 클라이언트 명세서
        // --- 자료를 만들어 두었기 때문에 해당 되는 이벤트 번호를 참조 하여 로그를 보내도록 한다.
        // - CHRISTMAS_TREE_COUPON_INGAME    <- 인게임 쿠폰 획득 //	CHRISTMAS_COUPON_EARNED
        // - CHRISTMAS_DECO_GACHA            <- 가챠			//	CHRISTMAS_TREE_GACHA
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        // Same early exit as the other Christmas senders: with no season data, nothing is logged.
        if (seasonEventData == null)
        {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        param["PLAYER_TIER"] = GetChristmasPlayerTier();
        // Unlike most senders here, this one converts its integer fields to strings before storing
        // them. That changes the type the payload carries for these keys.
        param["DECO_INDEX"] = decoIndex.ToString();
        param["DECO_SCORE"] = decoScore.ToString();
        param["GACHA_TYPE"] = gachaType;
        param["GACHA_CURRENCY_TYPE"] = gachaCurrencyType;
        param["GACHA_CURRENCY_AMOUNT"] = gachaCurrencyAmount.ToString();
        param["GACHA_COUNT"] = gachaCount.ToString();

        float param_param = 0;
        // The comparison is an exact, case-sensitive string match. gachaCurrencyType "COUPON" with
        // amount 3 gives a value of 3, while "COIN" with amount 500, or "coupon" in lower case,
        // leaves the value at 0.
        if (gachaCurrencyType == "COUPON")
        {
            param_param = gachaCurrencyAmount;
        }

        SendAppEvent("CHRISTMAS_DECO_GACHA_M", param_param, param);
    }

    // 23	CHRISTMAS_GIFTBOX_GACHA_M	선물 상자 가챠 개봉	Log when player open gift box
    public void SendAppEventChristmasGiftboxGacha(int giftBoxType, int giftBoxTableIndex, string giftBoxCurrencyType, int giftBoxCurrencyAmount, int giftBoxRewardIndex, int giftBoxRewardAmount)
    {
        // --- 2014년 겨울 이벤트 관련한 클라이언트 명세서
        // --- 자료를 만들어 두었기 때문에 해당 되는 이벤트 번호를 참조 하여 로그를 보내도록 한다.
        // - CHRISTMAS_TREE_GIFTBOX        <- 선물 상자 가챠//	CHRISTMAS_GIFTBOX_GACHA

        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        // Returns early without sending when no season event data is available.
        if (seasonEventData == null)
        {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        param["PLAYER_TIER"] = GetChristmasPlayerTier();
        param["GIFTBOX_TYPE"] = giftBoxType.ToString();
        param["GIFTBOX_TABLE_INDEX"] = giftBoxTableIndex.ToString();
        // PLAYER_COUPON_SCORE is stored as whatever type CouponScore has, with no ToString, unlike
        // the neighbouring gift box fields.
        param["PLAYER_COUPON_SCORE"] = PlayerDataManager.Instance.CouponScore;
        param["GIFTBOX_CURRENCY_TYPE"] = giftBoxCurrencyType;
        param["GIFTBOX_CURRENCY_AMOUNT"] = giftBoxCurrencyAmount.ToString();
        param["GIFTBOX_REWARD_INDEX"] = giftBoxRewardIndex.ToString();
        param["GIFTBOX_REWARD_AMOUNT"] = giftBoxRewardAmount.ToString();

        // 1부터 시작 하므로.
        if (giftBoxTableIndex > 0)
        {
            // Any index above zero counts as a normal open. Zero or below is labelled a tutorial,
            // so index 1 gives "NORMAL" and index 0 gives "TUTORIAL".
            param["IS_TUTORIAL"] = "NORMAL";
        }
        else
        {
            param["IS_TUTORIAL"] = "TUTORIAL";
        }
            
        // The event value is the table index itself, so a tutorial open at index 0 sends a value
        // of 0.
        float param_param = giftBoxTableIndex;
    
        SendAppEvent("CHRISTMAS_GIFTBOX_GACHA_M", param_param, param);
    }

    // 24	CHRISTMAS_PLAYER_SCORE_M	플레이어 점수 획득	Ingame Coupon Earned
    public void SendAppEventChristmasPlayerScore(ChristmasPlayerCouponScoreType type)
    {
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        // No season event data means nothing is sent.
        if (seasonEventData == null)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        // The amount starts at 1, so any score type not listed in the switch, and the default
        // branch, logs 1.
        int couponScoreAmount = 1;

        // Each score type maps to a fixed amount that is used both as the logged field and as the
        // event value. For example, Spin_X10 gives 5, Christmas_Coupon_3 gives 25, and Plus5Move
        // and GiftBox_Open both give 3.
        switch (type)
        {
            case ChristmasPlayerCouponScoreType.Plus5Move:
                couponScoreAmount = 3;
                break;
            case ChristmasPlayerCouponScoreType.Spin_X2:
                couponScoreAmount = 2;
                break;
            case ChristmasPlayerCouponScoreType.Spin_X10:
                couponScoreAmount = 5;
                break;
            case ChristmasPlayerCouponScoreType.GiftBox_Open:
                couponScoreAmount = 3;
                break;
            case ChristmasPlayerCouponScoreType.Retry_Gacha:
                couponScoreAmount = 1;
                break;
            case ChristmasPlayerCouponScoreType.Christmas_Coupon_1:
                couponScoreAmount = 10;      //	10000	5000	100	        50	        10	        10
                break;
            case ChristmasPlayerCouponScoreType.Christmas_Coupon_1_1:
                couponScoreAmount = 1;      //	1	    1	    100	        50	        1	        1
                break;
            case ChristmasPlayerCouponScoreType.Christmas_Coupon_2:
                couponScoreAmount = 15;      //	20000	5000	150(50%)	75(50%)	    15 (50%)	15(50%)
                break;
            case ChristmasPlayerCouponScoreType.Christmas_Coupon_3:
                couponScoreAmount = 25;      //	30000	5000	225(50%)	112(50%)	25(50%)	    25(50%)
                break;
            case ChristmasPlayerCouponScoreType.Christmas_Coupon_4:
                couponScoreAmount = 30;      //  50000	5000	300         112(25%)	30(25%)	    30(25%)
                break;
            case ChristmasPlayerCouponScoreType.Christmas_Coupon_5:
                couponScoreAmount = 70;      //	100000	10000	375(25%)	112(50%)	70(25%)	    70(25%)
                break;
            default:
		        break;
        }

        param["PLAYER_TIER"] = GetChristmasPlayerTier();
        // The type's enum name goes through GetLogTypeString, just as earnedBy does in the
        // coupon-earned sender.
        param["PLAYER_COUPON_SCORE_TYPE"] = GetLogTypeString(type.ToString());
        param["PLAYER_COUPON_SCORE_AMOUNT"] = couponScoreAmount;
        
        float param_param = couponScoreAmount;

        SendAppEvent("CHRISTMAS_PLAYER_SCORE_M", param_param, param);
    }

    /// <summary>
    /// Maps the current season event index to a display name for SEASONAL_EVENT_NAME. Indices 5 to
    /// 9 each have a name. Any other index keeps the starting value, which is the same as case 5.
    /// For example, 8 gives "Summer Festival" and 12 gives the index-5 name.
    /// </summary>
    public string GetCommonSeasonalEventName()  // key: SEASONAL_EVENT_NAME
    {
        int curSeasonEventDataIndex = ServerDataTable.Instance.GetCurrentSeaonEventDataIndex();
        string seasonalEventName = "Saint' Patrick's Day";

        switch (curSeasonEventDataIndex)
        {
            case 5:
                seasonalEventName = "Saint' Patrick's Day";
                break;
            case 6:
                seasonalEventName = "Easter Sunday";
                break;
            case 7:
                seasonalEventName = "Family Day";
                break;
            case 8:
                seasonalEventName = "Summer Festival";
                break;
            case 9:
                seasonalEventName = "Halloween";
                break;
            default:
                break;
        }

        return seasonalEventName;
    }

    // ID	Event Name                     	이름	                  Description	설명
    // 28	SEASONAL_SPIN_COLLECTED_M	스핀으로 받은 블록 가져오기	    Seasonal Spin Collected	Log when player collect the block from spin
    public void SendAppEventSeasonalSpinCollected(int spinPrice, int spinResult, ServerItemIndex rewardItemIndex, int rewardItemCount)
    {
        // --- 2015년 봄(Saint Patricks') 이벤트 관련한 클라이언트 명세서
        // --- 자료를 만들어 두었기 때문에 해당 되는 이벤트 번호를 참조 하여 로그를 보내도록 한다.
        // - Seasonal_Event_Coupon_Gacha_Spin        <- 쿠폰 가챠

        Dictionary<string, object> param = new Dictionary<string, object>();

        //공통
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        // This sender does not fetch or null-check season event data before building its payload.
        // Its event name and tier come from helpers that read the current season state themselves.
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);          
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);                 //  Time stamp day
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY); //	Time stamp in a day

        param["PLAYER_NUMBER_OF_LOVELY_FRIENDS"] = (PlayerDataManager.Instance.lovelyFriend_list != null) ? PlayerDataManager.Instance.lovelyFriend_list.Count : 0;
        param["REWARD_TYPE"] = AppEventCommonParameters.GetServerItemRewardType(rewardItemIndex, true);
        param["REWARD_TYPE_SPECIFIC"] = AppEventCommonParameters.GetServerItemRewardTypeSpecific(rewardItemIndex, rewardItemCount, 0);
        param["SPIN_TABLE_INDEX"] = spinResult;
        param["SEASONAL_EVENT_NAME"] = GetCommonSeasonalEventName();
        // SEASONAL_COUPON_AMOUNT carries spinPrice, the coupon cost of the spin, not a count of
        // coupons gained.
        param["SEASONAL_COUPON_AMOUNT"] = spinPrice;

        // GetCommonSeasonEventPlayerTier lives in another part of this partial class. The value is
        // stored under the same PLAYER_TIER key as the other senders.
        param["PLAYER_TIER"] = GetCommonSeasonEventPlayerTier();
        
        float param_param = 1f;

        SendAppEvent("SEASONAL_SPIN_COLLECTED_M", param_param, param);
    }

    /// <summary>
    /// Logs coupons earned in a stage during a named seasonal event. The payload matches the
    /// Christmas coupon event plus SEASONAL_EVENT_NAME. addCoupon is logged as given, with no spin
    /// subtraction.
    /// </summary>
    public void SendAppEventSeasonalCouponEarned(int gid, int addCoupon, ItemEarnedBy earnedBy)
    {
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        if (seasonEventData == null)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.STAGE_NUMBER, gid);
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.LEVEL_NUMBER, gid);
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.IS_FIRST_CLEAR, gid);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PREVIOUSLY_CLEARED_COUNT);

        // PLAYER_TIER here uses the same user_tier mapping as the Christmas senders, because it
        // calls GetChristmasPlayerTier.
        param["PLAYER_TIER"] = GetChristmasPlayerTier();
        param["INGAME_COUPON_EARNED_TYPE"] = GetLogTypeString(earnedBy.ToString());
        param["SEASONAL_EVENT_NAME"] = GetCommonSeasonalEventName();
        param["SEASONAL_COUPON_AMOUNT"] = addCoupon;
        param["RETRY_COUNT"] = PlayerDataManager.Instance.isMove;

        // The event value is the unadjusted addCoupon, the same number as SEASONAL_COUPON_AMOUNT.
        float param_param = addCoupon;

        SendAppEvent("SEASONAL_COUPON_EARNED_M", param_param, param);
    }

    /// <summary>
    /// Maps user_tier into three segments, unlike the four Christmas labels. Tier 2 gives "PAYER
    /// &lt; 50", 3 gives "PAYER &gt;= 50", and any other value gives "NO PAYER". It reads the
    /// season data without a null check of its own.
    /// </summary>
    public string GetBlackFridayPlayerSegment()  // key: PLAYER_SEGMENT
    {
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        string playerTier = "NO PAYER";
        if (seasonEventData.event_info.user_tier == 2)
        {
            playerTier = "PAYER < 50";
        }
        else if (seasonEventData.event_info.user_tier == 3)
        {
            playerTier = "PAYER >= 50";
        }

        return playerTier;
    }

    /// <summary>
    /// Returns "FREE" when the season event reports any free_coin above zero, otherwise "COINS".
    /// Both branches overwrite the starting value. For example, free_coin 2 gives "FREE" and
    /// free_coin 0 gives "COINS".
    /// </summary>
    public string GetBlackFridaySpinType()  // key: BLACK_FRIDAY_SPIN_TYPE
    {
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        string playerTier = "FREE";
        if (seasonEventData.event_info.free_coin > 0)
        {
            playerTier = "FREE";
        }
        else
        {
            playerTier = "COINS";
        }

        return playerTier;
    }

    // ID 29	SE_BLACK_FRIDAY_SHOP_M	블프 상품 구매            	Black Friday Shop Item Purchase	Log when player purchase item in Shop
    public void SendAppEventBlackFridayShop(int itemIndex, int itemIndexCoupon, int itemIndexCoin)
    {
        // Skips logging when no season event data exists.
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        if (seasonEventData == null)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);          
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        // The segment helper reads the season data again, which was already confirmed non-null
        // above.
        param["PLAYER_SEGMENT"] = GetBlackFridayPlayerSegment();
        param["SHOP_ITEM_INDEX"] = itemIndex;
        param["SHOP_ITEM_INDEX_COUPON"] = itemIndexCoupon;      
        param["SHOP_ITEM_INDEX_COIN"] = itemIndexCoin; 
        
        // The event value is the coupon item index passed in, not itemIndex or itemIndexCoin.
        float param_param = itemIndexCoupon;

        SendAppEvent("SE_BLACK_FRIDAY_SHOP_M_2", param_param, param);
    }

    // ID 30. SE_BLACK_FRIDAY_SPIN_RESULT_M	룰렛에서 얻어온 쿠폰의 개수	Black Friday Spin Result	Log when player get blackfriday spin result
    public void SendAppEventBlackFridaySpinResult(int addCoupon)
    {
        // Returns early without sending when no season event is active.
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        if (seasonEventData == null)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);          
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        param["PLAYER_SEGMENT"] = GetBlackFridayPlayerSegment();
        param["BLACK_FRIDAY_COUPON"] = addCoupon;      
        // The spin type reflects free_coin when this runs, not when the spin started.
        param["BLACK_FRIDAY_SPIN_TYPE"] = GetBlackFridaySpinType(); 
        
        // The event value equals the coupons gained, the same number as BLACK_FRIDAY_COUPON.
        float param_param = addCoupon;

        SendAppEvent("SE_BLACK_FRIDAY_SPIN_RESULT_M_2", param_param, param);
    }

    // 31. SE_BLACK_FRIDAY_SPIN_START_M	룰렛이 시작될 때	Black Friday Spin Start	Log when spin start
    public void SendAppEventBlackFridaySpinStart()
    {
        // Returns early without sending when no season event is active.
        PacketDataEvent seasonEventData = ServerDataTable.Instance.GetCurrentSeaonEventData();

        if (seasonEventData == null)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLATFORM);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_DAY);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY);

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);          
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        param["PLAYER_SEGMENT"] = GetBlackFridayPlayerSegment();
        // The spin count and coupon balance are read from event_info at the moment of the call, so
        // their meaning depends on whether the caller logs before or after updating that data.
        param["BLACK_FRIDAY_SPIN_COUNT"] = seasonEventData.event_info.user_spin_count;
        param["PLAYER_BLACK_FRIDAY_COUPON"] = seasonEventData.event_info.user_coupon;
        param["BLACK_FRIDAY_SPIN_TYPE"] = GetBlackFridaySpinType(); 
        float param_param = 3f;
        // Uses the same free_coin test as GetBlackFridaySpinType, so the value 0 always goes with
        // "FREE" and 3 with "COINS". The starting 3 is overwritten in both branches.
        if (seasonEventData.event_info.free_coin > 0)
        {
            param_param = 0f;
        }
        else
        {
            param_param = 3f;
        }

        SendAppEvent("SE_BLACK_FRIDAY_SPIN_START_M_2", param_param, param);
    }

	// STEP SPIN

    private int GetStepForStepSpin(int stepSpinCount)
    {
	    // Keeps the last two decimal digits of the spin counter. For example, 107 gives 7, 42
	    // gives 42 and 200 gives 0.
	    return stepSpinCount % 100;
    }
    private string GetSpinTypeForStepSpin(int stepSpinCount)
    {
	    // Counters of 100 or more are labelled as coin spins. For example, 107 gives "Coin Spin"
	    // and 42 gives "Normal".
	    if (stepSpinCount >= 100)
	    {
            return "Coin Spin";
	    }
        else
        {
            return "Normal";
        }
    }
    private string GetStepSpinTypeCombinedForStepSpin(int stepSpinCount)
    {
	    int step = GetStepForStepSpin(stepSpinCount);
	    // The "00" format pads the step to two digits so the combined label sorts and reads
	    // consistently. For example, counter 107 gives "07 Coin Spin" and counter 42 gives "42
	    // Normal".
	    string stepStr = string.Format("{0:00}", step);
	    string spinType = GetSpinTypeForStepSpin(stepSpinCount);
	    return (stepStr + " " + spinType);
    }

    // ID 33 STEP_SPIN_COLLECTED_M	Lucky Spin에 의해 스핀 받기	        Step Spin Collected        	"Log when player collect the item from spin
    public void SendAppEventStepSpinCollected(bool isAutoPopup, int spinIndex, int iid, int rewardValue, int buffTime, SpinCost spinCost)
    {
	    // Logs one collected step-spin reward. STEP, SPIN_TYPE and STEP_SPIN_TYPE_COMBINED all
	    // come from the same PlayerDataManager.Instance.stepSpinCount, read as this method runs.
	    Dictionary<string, object> param = new Dictionary<string, object>();

	    param["STEP"] = GetStepForStepSpin(PlayerDataManager.Instance.stepSpinCount);
	    param["SPIN_COST"] = spinCost.ToString();
	    param["SPIN_TYPE"] = GetSpinTypeForStepSpin(PlayerDataManager.Instance.stepSpinCount);
	    param["STEP_SPIN_TYPE_COMBINED"] = GetStepSpinTypeCombinedForStepSpin(PlayerDataManager.Instance.stepSpinCount);

        param["REWARD_INDEX"] = spinIndex;
        // The raw iid is cast to ServerItemIndex for all three reward descriptions. rewardValue
        // and buffTime go only into the specific description.
        param["REWARD_TYPE"] = AppEventCommonParameters.GetServerItemRewardType((ServerItemIndex)iid, true);
        param["REWARD_TYPE_INTERNAL_KEY"] = AppEventCommonParameters.GetServerItemIndexName((ServerItemIndex)iid);
        param["REWARD_TYPE_SPECIFIC"] = AppEventCommonParameters.GetServerItemRewardTypeSpecific((ServerItemIndex)iid, rewardValue, buffTime);

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE);          //  Player Level
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE);

        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY);
	    // isAutoPopup true gives "Automatic Popup"; false gives "Icon in Lobby".
	    param["ACCESSED_BY"] = isAutoPopup ? "Automatic Popup" : "Icon in Lobby";
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_UID);

        // Life and coin counts are read when this method runs. They match the "before event" in
        // their key names only if it is called before the spin's cost or reward is applied to
        // PlayerDataManager.
        param["PLAYER_LIFE_REMAINS_BEFORE_EVENT"] = PlayerDataManager.Instance.LifeCount;
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = PlayerDataManager.Instance.Coin;
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.SESSION_TIME_IN_MINUTES);

        // This is the only sender here that passes null as the numeric value instead of a float,
        // so SendAppEvent's second parameter must accept null.
        SendAppEvent("STEP_SPIN_COLLECTED_M_1", null, param);
    }
}
