/*
 * Sends analytics events to the Facebook and AppsFlyer SDKs. Most Send* methods start from one of
 * two helpers. CommonParams writes seven identity and timestamp keys plus any requested extras.
 * LevelParams adds the coin and life balances and the level and stage numbers. The methods then
 * add or overwrite event-specific keys and pass the dictionary, the event name and an optional
 * number to SendAppEvent. Several methods read choices that callers leave in the static m_TempBox,
 * such as accessed-by, coin category and product type, so those fields must be set before the
 * matching method runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// The core of the analytics: SendAppEvent hands an event, its value and its parameters to the
/// Facebook app events, AppsFlyerAppEvent to AppsFlyer; m_TempBox keeps what the events of one
/// session carry from one to the next. The Send* methods of all three parts build their
/// parameters from their arguments and the player's state.
/// </summary>
public partial class AppEventManager : MonoSingleton<AppEventManager>
{
    #region Types

    public enum AdAccessedBy { AD_Help_Popup, AD_Package_Popup, Coin_ADReward_Popup, Coin_Store_Automatic_Popup, Coin_Store_Popup, Life_Icon_from_Lobby, OneCoin_RewardAD_Retry_popup, StepSpinPopup, StepSpinTutorialPopup }
    public enum AdCompletedStepReached { None, Popup_Opened, Ad_Started, Completed }
    public enum ButtonLocation { Top, LeftTop, LeftBottom }
    public enum ChristmasPlayerCouponScoreType { None, Christmas_Coupon_1, Christmas_Coupon_1_1, Christmas_Coupon_2, Christmas_Coupon_3, Christmas_Coupon_4, Christmas_Coupon_5, GiftBox_Open, Plus5Move, Retry_Gacha, Spin_X2, Spin_X10 }
    public enum CoinCategory { Null, Life, GretelsTree, BlackFridayShop, BlackFridaySpin, ValentineDaySpin }
    public enum CoinPurchasedProductType { Black_Fryday_Shop, Buyback_Pack, Easter_Sunday_Coupon_Pack, Easter_Sunday_Pack, Family_Day_Coupon_Pack, Family_Day_Pack, Gretels_Star_Pack, Gretels_Tree_Pack, Gretels_Water_Pack, Haloween_Coupon_Pack, Haloween_Pack, Ingame_Item_Pack, Membership_Pack, Push__x__1_More_Expensive_Proposal, Push__x__1_More_Ingame_Item_Pack, Saint_Patricks_Day_Coupon_Pack, Saint_Patricks_Day_Pack, Season_Event_Christmas_Coupon, Season_Event_Christmas_Sales, Season_Event_Halloween, Season_Event_NewYear, Season_Event_Valentine_Sales, Summer_Festival_Coupon_Pack, Summer_Festival_Pack, Unlimited_Life_Pack }
    public enum FacebookLoginFromWhere { ETC, Auto_Popup__x__No_More_Lives, Heart_Request_Popup, Leader_Board__x__Lobby_Popup, Message_Center }
    public enum GetPermissionAccessedBy { MessageCenter }
    public enum InitialLaunchEvent { Tutorial_Hammer_Booster_Start = 100, Hammer_Booster_Initial_Shown, Hammer_Booster_Store_Popup_Opened, Hammer_Booster_Store_Popup_Shown, Hammer_Booster_Purchase_Explained, Hammer_Booster_First_Used, Hammer_Booster_Unlocked_Explained, Hammer_Booster_Unlocked_Explained_End, Candy_Pack_Booster_Start, Candy_Pack_Booster_Initial_Shown, Candy_Pack_Booster_Store_Popup_Opened, Candy_Pack_Booster_Store_Popup_Shown, Candy_Pack_Booster_Purchase_Explained, Candy_Pack_Booster_First_Used, Candy_Pack_Booster_Unlocked_Explained, Candy_Pack_Booster_Unlocked_Explained_End, Candy_Crane_Booster_Start, Candy_Crane_Booster_Initial_Shown, Candy_Crane_Booster_Store_Popup_Opened, Candy_Crane_Booster_Store_Popup_Shown, Candy_Crane_Booster_Explained, Candy_Crane_Booster_Use_Explained, Candy_Crane_Booster_First_Used, Candy_Crane_Booster_Unlocked_Explained, Candy_Crane_Booster_Unlocked_Explained_End, Shuffle_Booster_Start, Shuffle_Booster_Use_Explained, Shuffle_Booster_First_Used, Shuffle_Booster_Unlocked_Explained, Pre_Candy_Booster_Start, Pre_Candy_Booster_Initial_Shown, Pre_Candy_Booster_Unlocked_Explained, Coin_Purchase_In_Place_Explained_Start, Coin_Purchase_In_Place_Explained, Coin_Purchase_In_Place_Explained_Continue, Coin_Purchase_In_Place_Explained_End }
    public enum InitialLaunchFunneSteplType { RateUs_Pop = 200, RateUs_Click_Response_Good }
    public enum InitialLaunchFunnelParameter { Null, Level, lobbyview }
    public enum InitialLaunchFunnelStep { Zero_Lives = 300 }
    public enum InvitePopupAccessedBy { Message_Center }
    public enum ItemEarnedBy { Other_Reward, ADRemove, Black_Friday_Shop, Christmas_Spin_X1, Christmas_Spin_X10, Christmas_Spin_X2, CS_Reward, Easter_Sunday_Coupon_Pack, Easter_Sunday_Pack, Easter_Sunday_Spin, Facebook_Login_Reward, Family_Day_Coupon_Pack, Family_Day_Pack, Family_Day_Spin, Free_Replenish__x__First_Time_No_More_Lives, Friends_Help, Gretels_Star_Pack, Gretels_Tree_Pack, Gretels_Water_Pack, Haloween_Coupon_Pack, Haloween_Pack, Haloween_Spin, Initial_Coin_for_New_Player, Initial_Items_When_Unlocked, Initial_Star_Candy_for_New_Player, Initial_Water_for_New_Player, League, Level_Clear_Reward, Merbership_Pack, Purchased_with_Coins, Purchased_with_Real_Money, Rating_Reward, Saint_Patricks_Day_Coupon_Pack, Saint_Patricks_Day_Pack, Saint_Patricks_Day_Spin, Season_Event_Christmas_Coupon, Season_Event_Christmas_Sales, Season_Event_Halloween, Season_Event_NewYear, Step_Spin_Bonus, Step_Spin_Tutorial, Summer_Festival_Coupon_Pack, Summer_Festival_Pack, Summer_Festival_Spin, Timed_Replenish__x__While_Gone, Timed_Replenish__x__While_Playing, Unlimited_Life_Pack, Valentine_Day_Event_Pack, Valentine_Day_Spin, Viral_Alien }
    public enum LifeAccessedBy { Friends_Ranking_UI, Message_Center }
    public enum LobbyButtonType { Heart, Quest, Step_Spin, Sweet_Garden, One_Coin_Clear }
    public enum MetaGameAccessedBy { Lobby_Icon, Automatic_Event }
    public enum PlayerAction { Terminated_Unfinished, Level_Failed, Level_Quit }
    public enum PurchaseReachedStep { None, PopupOpened, ClickedPurchaseButton, Purchased }
    public enum PurchaseTypeOfPopup { Others, ADRemove, Black_Fryday_Shop, Buyback_Pack, Easter_Sunday_Coupon_Pack, Easter_Sunday_Pack, Family_Day_Coupon_Pack, Family_Day_Pack, Haloween_Coupon_Pack, Haloween_Pack, Ingame_Item_Pack, Push__x__1_More_Expensive_Proposal, Push__x__1_More_Ingame_Item_Pack, Saint_Patricks_Day_Coupon_Pack, Saint_Patricks_Day_Pack, Season_Event_Christmas_Coupon, Season_Event_Christmas_Sales, Season_Event_Halloween, Season_Event_NewYear, Season_Event_Valentine_Sales, Summer_Festival_Coupon_Pack, Summer_Festival_Pack, Unlimited_Life_Pack, Unlimited_Life_Package }
    public enum SpinCost { Free, AD, Tutorial_AD }

    /// <summary>What the events of one session carry from one to the next.</summary>
    public class TempBox
    {
        public bool AutoStepSpinPopup;
        public bool IsFirstLifeZero;
        public bool IsUsedRetryChance;
        public bool isRewaredFacebookLoginReward;
        /// <summary>
        /// Both arrays are allocated with the box and have one slot per level, up to
        /// ContentsEventManager.MaxOCCLevelCount.
        /// </summary>
        public int[] ClearCountPerLevel = new int[ContentsEventManager.MaxOCCLevelCount];
        public int[] FailCountPerLevel = new int[ContentsEventManager.MaxOCCLevelCount];
        public int DungeonLevelFailCount;
        public int DungeonLevelPlayCount;
        public int DungeonOpenCount;
        public int FirstGetTokenTime;
        public int GetTokenCountInLevel;
        public int LevelCountForTokenTime;
        /// <summary>
        /// Set when the box is created. Reset when a purchase popup is shown and when its purchase
        /// button is clicked.
        /// </summary>
        public DateTime PurchaseFunnelStepElapsedTime = DateTime.Now;
        public AdAccessedBy adAccessedBy;
        public LifeAccessedBy askLifeAccessedBy;
        public LifeAccessedBy sendLifeAccessedBy;
        public CoinCategory coinCategory;
        public CoinPurchasedProductType coinProductType;
        public MetaGameAccessedBy metaGameAccessedBy;
        public int lastRewardCount;
        public int lastRewardItemIndex;
        /// <summary>
        /// Its Count is what SetParam reports as NUMBER_OF_ITEMS_USED.
        /// </summary>
        public List<Booster.BoosterType> listUsedBoosterOrder = new List<Booster.BoosterType>();
        public int prevGameBestScore;
        /// <summary>
        /// SetParam reports this as PREVIOUSLY_CLEARED_COUNT.
        /// </summary>
        public int prevGameClearCount;
        public int prevGameFailCount;
        public int prevGamePlayCount;
        public int prevGameStar;
        /// <summary>
        /// SetParam reports this as SESSION_COUNT_PLAY.
        /// </summary>
        public int sessionGamePlayCount;
    }

    /// <summary>
    /// Static, so one box is shared by every caller for the life of the process. Nothing here
    /// resets it.
    /// </summary>
    public static TempBox m_TempBox = new TempBox();

    #endregion

    #region Sending

    /// <summary>Hands an event with its value and parameters to the Facebook app events.</summary>
    public void SendAppEvent(string eventName, float? value, Dictionary<string, object> param)
    {
        // value may be null for events that carry no number. The dictionary is handed over as
        // built.
        FB.LogAppEvent(eventName, value, param);
    }

    public void AppsFlyerAppEvent(string eventName, Dictionary<string, string> param)
    {
        // AppsFlyer takes string values only, so this path cannot reuse the object dictionaries
        // built by the helpers below.
        AppsFlyer.trackRichEvent(eventName, param);
    }

    public void SendFBPredefinedAppEvent(string eventName)
    {
        FB.LogAppEvent(eventName, null, null);
    }

    public void SendFBPredefinedAppEventPurchase(float price, string currency)
    {
        // No extra parameters are ever attached to the purchase here.
        FB.LogPurchase(price, currency, null);
    }

    /// <summary>An enum name as it is logged: "__x__" stands for " - " and "_" for a space.</summary>
    public string GetLogTypeString(string enumName)
    {
        // Order matters: replacing '_' first would turn "__x__" into spaces around an x. For
        // example, Auto_Popup__x__No_More_Lives becomes "Auto Popup - No More Lives".
        return enumName.Replace("__x__", " - ").Replace('_', ' ');
    }

    /// <summary>
    /// This getter and the next read the same current season-event data, so they return the same
    /// label.
    /// </summary>
    public string GetValentinePlayerTier()
    {
        return GetTierName(ServerDataTable.Instance.GetCurrentSeaonEventData());
    }

    public string GetCommonSeasonEventPlayerTier()
    {
        return GetTierName(ServerDataTable.Instance.GetCurrentSeaonEventData());
    }

    /// <summary>user_tier 2, 3 and 4 have their own labels; 1, any other value and no event give "NO PAYER &lt; 50".</summary>
    static string GetTierName(PacketDataEvent seasonEventData)
    {
        // Missing event data or a missing event_info falls back to tier 1, the default label.
        int tier = seasonEventData != null && seasonEventData.event_info != null ? seasonEventData.event_info.user_tier : 1;
        switch (tier)
        {
            case 2: return "NO PAYER >= 50";
            case 3: return "PAYER < 50";
            case 4: return "PAYER >= 50";
            default: return "NO PAYER < 50";
        }
    }

    /// <summary>
    /// The seven base keys are written first, then the extras. An extra that repeats a base kind
    /// just overwrites it. Callers later overwrite keys the same way, e.g. the coin balance taken
    /// from their own argument.
    /// </summary>
    static Dictionary<string, object> CommonParams(params AppEventCommonParam.ParamType[] extra)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(param, new[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID,
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS,
            AppEventCommonParam.ParamType.PLATFORM,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY,
            AppEventCommonParam.ParamType.TIME_STAMP_TIME_IN_A_DAY,
        });
        AppEventCommonParameters.SetCommonParamList(param, extra);
        return param;
    }

    static Dictionary<string, object> LevelParams(int gid)
    {
        // The coin balance and lives are read from the player here. Several callers then replace
        // the coin value with the before-balance they were given.
        Dictionary<string, object> param = CommonParams(AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT, AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS);
        // A gid of 0 or below omits LEVEL_NUMBER and STAGE_NUMBER instead of logging a stage
        // computed from it.
        if (gid > 0)
        {
            AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.LEVEL_NUMBER, gid);
            AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.STAGE_NUMBER, gid);
        }
        return param;
    }

    #endregion

    #region Launch and lobby

    /// <summary>A step of the first-launch funnel; the step is any of the funnel enums as its number.</summary>
    public void SendAppEventInitialLaunchFunnel(int step, InitialLaunchFunnelParameter parameter = InitialLaunchFunnelParameter.Null, int parameterValue = 0)
    {
        // Funnel events also carry the session length in seconds and the days since first launch.
        Dictionary<string, object> param = CommonParams(AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        param["FUNNEL_STEP"] = step;
        // The step number is logged both raw and as a name looked up across the funnel enums.
        param["FUNNEL_STEP_NAME"] = GetFunnelStepName(step);
        if (parameter != InitialLaunchFunnelParameter.Null)
        {
            // The key is the member name upper-cased: Level gives LEVEL, and lobbyview gives
            // LOBBYVIEW.
            param[parameter.ToString().ToUpperInvariant()] = parameterValue;
        }
        // step converts implicitly to float?, so the event value is the step number, e.g. 100 for
        // Tutorial_Hammer_Booster_Start.
        SendAppEvent("INITIAL_LAUNCH_FUNNEL_M", step, param);
    }

    public void SendAppEventInitialLaunchFunnel(InitialLaunchEvent step)
    {
        SendAppEventInitialLaunchFunnel((int)step);
    }

    static string GetFunnelStepName(int step)
    {
        // The enums start at 100, 200, 300 and 0, and the first enum that defines the number names
        // it. So 0 to 2 are named from InitialLaunchFunnelParameter, e.g. 1 gives Level.
        foreach (Type type in new[] { typeof(InitialLaunchEvent), typeof(InitialLaunchFunneSteplType), typeof(InitialLaunchFunnelStep), typeof(InitialLaunchFunnelParameter) })
        {
            if (Enum.IsDefined(type, step))
            {
                return Enum.GetName(type, step);
            }
        }
        // A number no enum defines is logged as its digits, e.g. "150".
        return step.ToString();
    }

    public void SendAppEventUXLobbyButtonClicked(LobbyButtonType buttonType, ButtonLocation location, int buttonOrder, int noticeCount = -1)
    {
        Dictionary<string, object> param = CommonParams();
        param["BUTTON_TYPE"] = GetLogTypeString(buttonType.ToString());
        param["BUTTON_LOCATION"] = location.ToString();
        param["BUTTON_ORDER"] = buttonOrder;
        // When the caller passes no count, -1 is logged.
        param["NOTICE_COUNT"] = noticeCount;
        SendAppEvent("UX_LOBBY_BUTTON_CLICKED_M", null, param);
    }

    public void SendAppEventUXLobbyButtonAnimationTest(LobbyButtonType buttonType, ButtonLocation location, int buttonOrder, bool isAnimated)
    {
        Dictionary<string, object> param = CommonParams();
        param["BUTTON_TYPE"] = GetLogTypeString(buttonType.ToString());
        param["BUTTON_LOCATION"] = location.ToString();
        param["BUTTON_ORDER"] = buttonOrder;
        param["IS_ANIMATED"] = AppEventCommonParameters.GetYesOrNo(isAnimated);
        SendAppEvent("UX_LOBBY_BUTTON_ANIMATION_TEST_M", null, param);
    }

    public void SendAppEventMISCGDPRPopup(bool isAgreed, int popupVersion)
    {
        Dictionary<string, object> param = CommonParams();
        param["IS_AGREED"] = AppEventCommonParameters.GetYesOrNo(isAgreed);
        param["POPUP_VERSION"] = popupVersion;
        SendAppEvent("MISC_GDPR_POPUP_M", null, param);
    }

    public void SendAppEventRatingResponds(string response, RatingType type)
    {
        Dictionary<string, object> param = CommonParams();
        param["RESPONSE"] = response;
        param["POPUP_TYPE"] = type.ToString();
        SendAppEvent("RATING_RESPONDS_M", null, param);
    }

    public void SendAppEventViralMessageCompleted(int viralCount, int lifeCount, bool isContinued)
    {
        Dictionary<string, object> param = CommonParams();
        param["VIRAL_COUNT"] = viralCount;
        // Lives come from the argument here, not from the player state.
        param["PLAYER_LIFE_REMAINS"] = lifeCount;
        param["IS_CONTINUED"] = AppEventCommonParameters.GetYesOrNo(isContinued);
        // The viral count is also the event value.
        SendAppEvent("VIRAL_MESSAGE_COMPLETED_M", viralCount, param);
    }

    #endregion

    #region Levels

    public void SendAppEventLevelStart(int gid, int playCount, int clearCount, int failCount, int star, int bestScore)
    {
        Dictionary<string, object> param = LevelParams(gid);
        // The game mode reflects MapData.main at this moment, or Normal when no map is loaded.
        AppEventCommonParameters.SetParamIncGID(param, AppEventCommonParam.ParamTypeIncGID.LEVEL_GAME_MODE, gid);
        param["PREVIOUS_PLAY_COUNT"] = playCount;
        param["PREVIOUSLY_CLEARED_COUNT"] = clearCount;
        param["PREVIOUS_FAIL_COUNT"] = failCount;
        param["PREVIOUS_STAR"] = star;
        param["PREVIOUS_BEST_SCORE"] = bestScore;
        SendAppEvent("LEVEL_START_M", null, param);
    }

    /// <summary>A level's result for the difficulty balance; the wins in a row are kept across sessions in the local analytics store.</summary>
    public void SendAppEventBalanceSuccessRate(int gid, bool isDifficultyLevel, int reducingMoveCount, bool isCleared, int sequenceWinCount, int addedMoveCount)
    {
        AnalyticsLocalDataManager store = MonoSingleton<AnalyticsLocalDataManager>.Instance;
        // The counter is kept across sessions in the local store. Three clears in a row give 3,
        // and any failure resets it to 0. It is saved before the event is built.
        store.Data.successiveWinCount = isCleared ? store.Data.successiveWinCount + 1 : 0;
        store.Save();
        Dictionary<string, object> param = LevelParams(gid);
        param["SUCCESSIVE_WIN_COUNT"] = store.Data.successiveWinCount;
        param["IS_DIFFICULTY_LEVEL"] = AppEventCommonParameters.GetYesOrNo(isDifficultyLevel);
        param["REDUCED_MOVE_COUNT"] = reducingMoveCount;
        param["IS_CLEARED"] = AppEventCommonParameters.GetYesOrNo(isCleared);
        param["SEQUENCE_WIN_COUNT"] = sequenceWinCount;
        param["ADDED_MOVE_COUNT"] = addedMoveCount;
        // The value is 1 for a clear and 0 for a failure.
        SendAppEvent("BALANCE_SUCCESS_RATE_M", isCleared ? 1f : 0f, param);
    }

    public void SendAppEventBonusLevelUnlocked(int gid, int clearedLevelCount, int needStar, int episodeStar)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["CLEARED_LEVEL_COUNT"] = clearedLevelCount;
        param["NEEDED_STAR"] = needStar;
        param["EPISODE_STAR"] = episodeStar;
        SendAppEvent("BONUS_LEVEL_UNLOCKED_M", null, param);
    }

    #endregion

    #region Lives

    public void SendAppEventLifeConsumed(PlayerAction playerAction, int gid)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["PLAYER_ACTION"] = GetLogTypeString(playerAction.ToString());
        // The value is always 1.
        SendAppEvent("LIFE_CONSUMED_M", 1f, param);
    }

    public void SendAppEventLifeEarned(int count, ItemEarnedBy earnedBy)
    {
        Dictionary<string, object> param = CommonParams(AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS);
        param["EARNED_BY"] = GetLogTypeString(earnedBy.ToString());
        SendAppEvent("LIFE_EARNED_M", count, param);
    }

    public void SendAppEventLifeNoMoreLives(int lastPlayedLevel)
    {
        Dictionary<string, object> param = LevelParams(lastPlayedLevel);
        SendAppEvent("LIFE_NO_MORE_LIVES_M", null, param);
    }

    /// <summary>The first time in the session that the lives run out; reported once.</summary>
    public void SendAppEventFirstTimeNoMoreLives(int gid)
    {
        // The session flag is raised before sending. This method sends on every call and never
        // checks the flag itself.
        m_TempBox.IsFirstLifeZero = true;
        Dictionary<string, object> param = LevelParams(gid);
        // Adds the days since first launch to the level parameters.
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        SendAppEvent("FIRST_TIME_NO_MORE_LIVES_M", null, param);
    }

    public void SendAppEventLifePurchased(int lifeCount, int beforeCoin, int price, int gid)
    {
        Dictionary<string, object> param = LevelParams(gid);
        // Overwrites the live coin balance read by LevelParams with the caller's before-purchase
        // balance.
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["COIN_SPENT"] = price;
        param["LIFE_PURCHASED"] = lifeCount;
        SendAppEvent("LIFE_PURCHASED_M", lifeCount, param);
    }

    public void SendAppEventLifeSendSent(int requestCount, int sentCount, int gid)
    {
        Dictionary<string, object> param = LevelParams(gid);
        // Reads the accessed-by value left in m_TempBox. If it was never set, the enum default
        // Friends_Ranking_UI is logged as "Friends Ranking UI".
        param["ACCESSED_BY"] = GetLogTypeString(m_TempBox.sendLifeAccessedBy.ToString());
        param["REQUEST_COUNT"] = requestCount;
        // The number of lives sent is the event value.
        SendAppEvent("LIFE_SEND_SENT_M", sentCount, param);
    }

    #endregion

    #region Coins, items and purchases

    /// <summary>Coins spent; the category of m_TempBox is used when none is given, and a price of 0 comes from the balances.</summary>
    public void SendAppEventCoinConsumed(int price, int gid, int beforeCoin, int afterCoin, CoinCategory category, string itemName, int itemCount = 1)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["PLAYER_COIN_BALANCE_AFTER_EVENT"] = afterCoin;
        // A Null category falls back to m_TempBox.coinCategory. If that was never set, it is Null
        // too and is logged as "Null".
        param["COIN_CATEGORY"] = GetLogTypeString((category == CoinCategory.Null ? m_TempBox.coinCategory : category).ToString());
        param["ITEM_NAME"] = itemName;
        param["ITEM_COUNT"] = itemCount;
        // A price of 0 or below is replaced by the balance difference: before 500 and after 350
        // gives 150.
        SendAppEvent("COIN_CONSUMED_M", price > 0 ? price : beforeCoin - afterCoin, param);
    }

    public void SendAppEventCoinEarned(int gid, int beforeCoin, int earnedCoin, int afterCoin, ItemEarnedBy earnedBy)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["PLAYER_COIN_BALANCE_AFTER_EVENT"] = afterCoin;
        param["EARNED_BY"] = GetLogTypeString(earnedBy.ToString());
        // The coins earned are the event value, not a parameter.
        SendAppEvent("COIN_EARNED_M", earnedCoin, param);
    }

    public void SendAppEventCoinPurchased(int gid, int beforeCoin, int purchasedCoin, int bonusCoin, float priceDollar)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["COIN_PURCHASED"] = purchasedCoin;
        param["BONUS_COIN"] = bonusCoin;
        // The product type comes from m_TempBox. If it was never set, the first member is logged
        // as "Black Fryday Shop".
        param["PRODUCT_TYPE"] = GetLogTypeString(m_TempBox.coinProductType.ToString());
        param["PRICE_IN_DOLLAR"] = priceDollar;
        // The dollar price is both a parameter and the event value.
        SendAppEvent("COIN_PURCHASED_M", priceDollar, param);
    }

    public void SendAppEventPurchased(int gid, int beforeCoin, int purchasedCoin, int bonusCoin, float priceDollar)
    {
        Dictionary<string, object> param = LevelParams(gid);
        // The total spent is read from the player info at the moment of sending.
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["COIN_PURCHASED"] = purchasedCoin;
        param["BONUS_COIN"] = bonusCoin;
        param["PRODUCT_TYPE"] = GetLogTypeString(m_TempBox.coinProductType.ToString());
        // Unlike COIN_PURCHASED_M, the price is sent only as the event value.
        SendAppEvent("PURCHASED_M", priceDollar, param);
    }

    /// <summary>The player's first real-money purchase, with the order of the product bought.</summary>
    public void SendAppEventFirstTimePurchase(int gid, int beforeCoin, int purchasedCoin, int bonusCoin, float priceDollar, int orderIndex)
    {
        Dictionary<string, object> param = LevelParams(gid);
        AppEventCommonParameters.SetParam(param, AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["COIN_PURCHASED"] = purchasedCoin;
        param["BONUS_COIN"] = bonusCoin;
        // Logged as given by the caller.
        param["PRODUCT_ORDER"] = orderIndex;
        SendAppEvent("FIRST_TIME_PURCHASE_M", priceDollar, param);
    }

    public void SendAppEventPackagePurchaseBuyback(int gid, int beforeCoin, int purchasedCoin, float priceDollar, int orderIndex)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["COIN_PURCHASED"] = purchasedCoin;
        param["PRODUCT_ORDER"] = orderIndex;
        // The dollar price is the event value. No bonus coins are reported for this pack.
        SendAppEvent("PACKAGE_PURCHASE_BUYBACK_M", priceDollar, param);
    }

    public void SendAppEventPackagePurchaseIngameitem(int gid, int beforeCoin, int itemCount, float priceDollar, int orderIndex)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["ITEM_COUNT"] = itemCount;
        param["PRODUCT_ORDER"] = orderIndex;
        SendAppEvent("PACKAGE_PURCHASE_INGAMEITEM_M", priceDollar, param);
    }

    public void SendAppEventInGameItemEarned(Booster.BoosterType boosterType, ItemEarnedBy earnedBy, int count, int price, int boosterCount)
    {
        Dictionary<string, object> param = CommonParams();
        param["ITEM_NAME"] = AppEventCommonParameters.GetBoosterName(boosterType);
        param["EARNED_BY"] = GetLogTypeString(earnedBy.ToString());
        param["ITEM_PRICE_IN_COIN"] = price;
        // The booster balance before the event comes from the caller. The amount earned is the
        // event value.
        param["ITEM_BALANCE_BEFORE_EVENT"] = boosterCount;
        SendAppEvent("INGAME_ITEM_EARNED_M", count, param);
    }

    public void SendAppEventCookiePoint(ItemEarnedBy earnedBy, int count)
    {
        Dictionary<string, object> param = CommonParams();
        param["EARNED_BY"] = GetLogTypeString(earnedBy.ToString());
        // The cookie balance is read from the player at send time.
        param["COOKIE_BALANCE"] = MonoSingleton<PlayerDataManager>.Instance.Cookie;
        SendAppEvent("COOKIE_POINT_M", count, param);
    }

    #endregion

    #region Purchase and ad funnels

    /// <summary>
    /// Shared by all purchase-funnel events: each also reports whether the player ever paid and the
    /// current coin balance.
    /// </summary>
    static Dictionary<string, object> FunnelParams(PurchaseTypeOfPopup popupType, float priceDollar, int elapsedSec)
    {
        Dictionary<string, object> param = CommonParams(AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY, AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT);
        // This method is static, so the label formatting goes through the singleton Instance.
        param["POPUP_TYPE"] = Instance.GetLogTypeString(popupType.ToString());
        param["PRICE_IN_DOLLAR"] = priceDollar;
        // Elapsed seconds are supplied by the caller. PurchaseFunnelStepElapsedTime is not read
        // here.
        param["ELAPSED_SECONDS"] = elapsedSec;
        return param;
    }

    /// <summary>The popup of a purchase funnel opened; the funnel's clock starts.</summary>
    public void SendAppEventPurchaseFunnelPopupShown(PurchaseTypeOfPopup popupType)
    {
        // Restarts the funnel clock. The shown event always logs price 0 and elapsed 0.
        m_TempBox.PurchaseFunnelStepElapsedTime = DateTime.Now;
        SendAppEvent("PURCHASE_FUNNEL_POPUP_SHOWN_M", null, FunnelParams(popupType, 0f, 0));
    }

    public void SendAppEventPurchaseFunnelButtonClicked(PurchaseTypeOfPopup popupType, int bonusCoin, float priceDollar, int elapsedSec)
    {
        // The click also restarts the clock. The canceled and confirmed events leave it unchanged.
        m_TempBox.PurchaseFunnelStepElapsedTime = DateTime.Now;
        Dictionary<string, object> param = FunnelParams(popupType, priceDollar, elapsedSec);
        param["BONUS_COIN"] = bonusCoin;
        SendAppEvent("PURCHASE_FUNNEL_BUTTON_CLICKED_M", null, param);
    }

    public void SendAppEventPurchaseFunnelCanceled(PurchaseTypeOfPopup popupType, int bonusCoin, float priceDollar, int elapsedSec)
    {
        Dictionary<string, object> param = FunnelParams(popupType, priceDollar, elapsedSec);
        param["BONUS_COIN"] = bonusCoin;
        SendAppEvent("PURCHASE_FUNNEL_CANCELED_M", null, param);
    }

    public void SendAppEventPurchaseFunnelConfirmed(PurchaseTypeOfPopup popupType, int beforeCoin, int bonusCoin, float priceDollar, int elapsedSec)
    {
        Dictionary<string, object> param = FunnelParams(popupType, priceDollar, elapsedSec);
        // Replaces the live coin balance written by FunnelParams with the caller's before-purchase
        // balance.
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["BONUS_COIN"] = bonusCoin;
        SendAppEvent("PURCHASE_FUNNEL_CONFIRMED_M", priceDollar, param);
    }

    /// <summary>How far the player got in a purchase popup before it closed.</summary>
    public void SendAppEventPurchaseFunnelConversionRate(PurchaseTypeOfPopup popupType, PurchaseReachedStep step, int beforeCoin, int bonusCoin, float priceDollar, int openSec)
    {
        Dictionary<string, object> param = FunnelParams(popupType, priceDollar, openSec);
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = beforeCoin;
        param["BONUS_COIN"] = bonusCoin;
        param["REACHED_STEP"] = step.ToString();
        // The value is the step number: None 0, PopupOpened 1, ClickedPurchaseButton 2, Purchased
        // 3.
        SendAppEvent("PURCHASE_FUNNEL_CONVERSION_RATE_M", (int)step, param);
    }

    /// <summary>How far the player got in a rewarded-ad popup before it closed.</summary>
    public void SendAppEventAdWatchingFunnel(AdCompletedStepReached step, int elapsedSec, int beforeValue, int coin, AdRewardType rewardType, int rewardCount, AdAccessedBy accessedBy)
    {
        Dictionary<string, object> param = CommonParams(AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS);
        param["REACHED_STEP"] = GetLogTypeString(step.ToString());
        param["ELAPSED_SECONDS"] = elapsedSec;
        param["BALANCE_BEFORE_EVENT"] = beforeValue;
        param["PLAYER_COIN_BALANCE_BEFORE_EVENT"] = coin;
        param["REWARD_TYPE"] = rewardType.ToString();
        param["REWARD_COUNT"] = rewardCount;
        param["ACCESSED_BY"] = GetLogTypeString(accessedBy.ToString());
        // The value is the step number: None 0, Popup_Opened 1, Ad_Started 2, Completed 3.
        SendAppEvent("AD_WATCHING_FUNNEL_M", (int)step, param);
    }

    #endregion

    #region Step spin and league

    public void SendAppEventStepSpinPopupOpen(bool isAutoPopup, bool isCollectable, int leftSeconds, SpinCost spinCost)
    {
        Dictionary<string, object> param = CommonParams();
        param["IS_AUTO_POPUP"] = AppEventCommonParameters.GetYesOrNo(isAutoPopup);
        param["IS_COLLECTABLE"] = AppEventCommonParameters.GetYesOrNo(isCollectable);
        param["LEFT_SECONDS"] = leftSeconds;
        // For example, Tutorial_AD is logged as "Tutorial AD".
        param["SPIN_COST"] = GetLogTypeString(spinCost.ToString());
        SendAppEvent("STEP_SPIN_POPUP_OPEN_M", null, param);
    }

    public void SendAppEventStepSpinPopupClose(bool isAutoPopup, bool wasCollectable, bool receivedReward, float openSeconds, int stepSpinCount, SpinCost spinCost)
    {
        Dictionary<string, object> param = CommonParams();
        param["IS_AUTO_POPUP"] = AppEventCommonParameters.GetYesOrNo(isAutoPopup);
        param["WAS_COLLECTABLE"] = AppEventCommonParameters.GetYesOrNo(wasCollectable);
        param["RECEIVED_REWARD"] = AppEventCommonParameters.GetYesOrNo(receivedReward);
        param["STEP_SPIN_COUNT"] = stepSpinCount;
        param["SPIN_COST"] = GetLogTypeString(spinCost.ToString());
        // The time the popup was open is sent as the event value, not as a parameter.
        SendAppEvent("STEP_SPIN_POPUP_CLOSE_M", openSeconds, param);
    }

    public void SendAppEventLeagueStarted(LeagueType league)
    {
        Dictionary<string, object> param = CommonParams();
        param["LEAGUE"] = league.ToString();
        // The value is the league's enum number.
        SendAppEvent("LEAGUE_STARTED_M", (int)league, param);
    }

    public void SendAppEventLeagueResultUp(LeagueType league, ServerItemIndex rewardKind, int rewardCount, int rank, int gid, int totalUser, int rewardedLater)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["LEAGUE"] = league.ToString();
        param["RANK"] = rank;
        param["TOTAL_USER"] = totalUser;
        // No buff time is passed, so the label is the kind plus the count, e.g. COIN_100.
        param["REWARD_TYPE_SPECIFIC"] = AppEventCommonParameters.GetServerItemRewardTypeSpecific(rewardKind, rewardCount);
        // Any non-zero rewardedLater logs YES.
        param["REWARDED_LATER"] = AppEventCommonParameters.GetYesOrNo(rewardedLater != 0);
        SendAppEvent("LEAGUE_RESULT_UP_M", rank, param);
    }

    public void SendAppEventLeagueResultDown(LeagueType league, int rank, int gid, int totalUser)
    {
        Dictionary<string, object> param = LevelParams(gid);
        param["LEAGUE"] = league.ToString();
        param["RANK"] = rank;
        param["TOTAL_USER"] = totalUser;
        // The rank is both a parameter and the event value, as in the promotion event above.
        SendAppEvent("LEAGUE_RESULT_DOWN_M", rank, param);
    }

    #endregion
}
