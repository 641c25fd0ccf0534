/*
 * Builds and sends analytics events for a tree-growing garden feature and a token-collecting
 * dungeon mode. Each method follows the same path: it picks a list of common parameter types, has
 * AppEventCommonParameters fill a fresh dictionary from them, adds event-specific keys, and hands
 * the event name, an optional numeric value and the dictionary to SendAppEvent. Per-session
 * counters and flags come from the shared m_TempBox, which callers must update before calling.
 * Only two methods write state back: the token-complete event resets and persists the level
 * counter, and the level-result event clears the retry flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AppEventManager : MonoSingleton<AppEventManager>
{
    #region Event Happenings

    /// <summary>
    /// Reports opening the garden screen. The entry route comes from m_TempBox.metaGameAccessedBy,
    /// so whatever set that field last decides THROUGH_WHERE. The action flag is read from
    /// SceneGretelsTree at send time, not passed in.
    /// </summary>
    public void SendAppEventGretelsTreeEntered()
    {
        // PLAYER_UID is not in this list; it is added on its own after the event-specific keys.
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR,
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS,
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,
            AppEventCommonParam.ParamType.PLAYER_WATER_REMAINS_BEFORE_EVENT,
            AppEventCommonParam.ParamType.PLAYER_STARCANDY_REMAINS_BEFORE_EVNET,
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS,
            AppEventCommonParam.ParamType.SESSION_COUNT_PLAY,
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLATFORM,
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The common values go in first, and the later assignments use the dictionary indexer, so
        // a later key with the same name replaces the common value rather than throwing.
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // 사건발생부위
        dic["THROUGH_WHERE"] = GetLogTypeString(m_TempBox.metaGameAccessedBy.ToString());

        // 행동가능 유무
        dic["IS_ACTION_AVAILABLE"] = SceneGretelsTree.IsEnableUserAction() ? "YES" : "NO";

        // PLAYER_UID
        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        // A null value means this event carries only its parameters and no numeric amount.
        SendAppEvent("META_ENTERED_SWEET_GARDEN_SCREEN_M", null, dic);
    }
    /// <summary>
    /// Reports a finished tree. The reward fields are not parameters: they are read from
    /// m_TempBox.lastRewardItemIndex and lastRewardCount, so those must hold this tree's reward
    /// before the call. The int index is cast to ServerItemIndex for the name lookups.
    /// </summary>
    public void SendAppEventGretelsTreeCompleted(float durationHour, int treeCode)
    {
        // The same eight common types are used by the reward event and make up the first eight of
        // the unlock event.
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
            {
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,	//b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_UID, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // 보상 종류
        dic["REWARD_TYPE"] = AppEventCommonParameters.GetServerItemIndexName((ServerItemIndex)m_TempBox.lastRewardItemIndex);

        // 보상 ex) water 100
        dic["REWARD_TYPE_SPECIFIC"] =
            AppEventCommonParameters.GetServerItemRewardTypeSpecific((ServerItemIndex)m_TempBox.lastRewardItemIndex, m_TempBox.lastRewardCount);

        // 컨텐츠 완성하는데 걸린 "일"데이
        int day = (int)(durationHour / 24.0f);
        // The cast truncates toward zero, so whole days only: durationHour 50 gives 50 / 24 =
        // 2.08, stored as 2, and anything under 24 hours is stored as 0.
        dic["DAYS_NEEDED_TO_COMPLETE"] = day;

        // 코드
        dic["INTERNAL_CODE_OF_TREE"] = treeCode;


        // 다국어 나온 실제 이름
        dic["NAME_OF_TREE"] = MonoSingleton<ServerDataTable>.Instance.GetLangValue("TREE_NAME_" + treeCode);

        // Unlike DAYS_NEEDED_TO_COMPLETE, the event value keeps the fraction: 50 hours is sent as
        // about 2.08.
        SendAppEvent("META_TREE_COMPLETED_M", durationHour / 24.0f, dic);
    }

    /// <summary>
    /// Reports a tree reward, with the item and count passed in rather than read from m_TempBox.
    /// depth is sent as N_TH_STEP_OF_TREE, and unexpectedError defaults to false, so callers only
    /// pass it from their exception-handling branch.
    /// </summary>
    public void SendAppEventGretelsTreeReward(int depth, int treeCode, ServerItemIndex rewardItemIndex, int rewardItemCount, bool unexpectedError = false)
    {
        // The common parameters match the completed event, so both reward-related events can be
        // compared on the same player fields.
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,	//b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_UID, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가
        };
        // After the common fields, this event adds the reward name and detail, tree code,
        // localized name, step and error flag.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // 보상 종류
        dic["REWARD_TYPE"] = AppEventCommonParameters.GetServerItemIndexName(rewardItemIndex);


        // 보상 ex) water 100
        dic["REWARD_TYPE_SPECIFIC"] =
            AppEventCommonParameters.GetServerItemRewardTypeSpecific(rewardItemIndex, rewardItemCount);

        // 코드
        dic["INTERNAL_CODE_OF_TREE"] = treeCode;


        // 다국어 나온 실제 이름
        dic["NAME_OF_TREE"] = MonoSingleton<ServerDataTable>.Instance.GetLangValue("TREE_NAME_" + treeCode);

        // 몇대만에 성공?
        dic["N_TH_STEP_OF_TREE"] = depth;

        //reward 받은 데이터 처리가 예상치 못하게 예외처리부분으로 갔는지 여부
        dic["DID_UNEXPECTED_ERROR_OCCUR"] = AppEventCommonParameters.GetYesOrNo(unexpectedError);

        SendAppEvent("META_TREE_REWARD_M", null, dic);
    }

    /// <summary>
    /// Reports unlocking a tree with star candy. It sends the tree's localized name but, unlike the
    /// other tree events, no INTERNAL_CODE_OF_TREE key.
    /// </summary>
    public void SendAppEventGretelsTreeUnlocked(int treeCode, int beforeStarCandy, int unlockCost)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,	//b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_UID, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS, //b:추가 / k, q :추가

            AppEventCommonParam.ParamType.PLAYER_WATER_REMAINS_BEFORE_EVENT,
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS,
            AppEventCommonParam.ParamType.PLAYER_HOURS_SINCE_LAST_SESSION_END
        };
        // The last four common types add the pre-event water, coin and life balances and the hours
        // since the last session.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // 다국어 나온 실제 이름
        dic["NAME_OF_TREE"] = MonoSingleton<ServerDataTable>.Instance.GetLangValue("TREE_NAME_" + treeCode);

        // 해제전 얼마나 가지고 있는지
        dic["PLAYER_STARCANDY_REMAINS_BEFORE_EVNET"] = beforeStarCandy;

        // The unlock currency is a fixed label; unlockCost is sent separately, so a change of
        // currency also needs this string changed.
        dic["UNLOCK_TYPE"] = "Star Candy";
        dic["UNLOCK_COST"] = unlockCost;

        SendAppEvent("META_TREE_UNLOCKED_M", null, dic);
    }

    /// <summary>
    /// Reports planting a tree. The star candy spent and the tree code are passed in, and the name
    /// is looked up as in the other tree events.
    /// </summary>
    public void SendAppEventGretelsTreePlanted(int spentCandy, int treeCode)
    {
        // This list carries every before-event balance, including star candy, along with payment,
        // install and session-gap fields.
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID, //q: 추가
            AppEventCommonParam.ParamType.PLAYER_WATER_REMAINS_BEFORE_EVENT, //a:추가
            AppEventCommonParam.ParamType.PLAYER_STARCANDY_REMAINS_BEFORE_EVNET, //a:추가
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,	//a:추가
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS, //a:추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //a:추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,  //a:추가 / q: 추가
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,  //a:추가 /  q: 추가
            AppEventCommonParam.ParamType.PLAYER_HOURS_SINCE_LAST_SESSION_END, //a:추가
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가

        };
        // The event value is null, so the spent amount appears only as the
        // SPENT_HOW_MANY_STARCANDY parameter.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // 몇개 소비했나
        dic["SPENT_HOW_MANY_STARCANDY"] = spentCandy;

        // 코드
        dic["INTERNAL_CODE_OF_TREE"] = treeCode;


        // 다국어 나온 실제 이름
        dic["NAME_OF_TREE"] = MonoSingleton<ServerDataTable>.Instance.GetLangValue("TREE_NAME_" + treeCode);

        SendAppEvent("META_TREE_PLANTED_M", null, dic);
    }

    /// <summary>
    /// Reports watering a tree. spentWater is sent twice, as HOW_MANY_WATER and as the event value.
    /// </summary>
    public void SendAppEventGretelsTreeWatered(int growStep, int treeCode, int spentWater)
    {
        // The same list is used by the water-consumed and star-candy-consumed events.
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID, //q: 추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //a:추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,  //a:추가 / q: 추가
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,	//a:추가
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS, //a:추가
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS, //a: SESSION_TIME_ELAPSED
            AppEventCommonParam.ParamType.SESSION_COUNT_PLAY,
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가

        };
        // GROWING_STEP records the step the watering grows into, per the existing note, so callers
        // pass the step being reached.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // 몇레벨을 성장시키는지 (다음 grow step부터 성장시킴)
        dic["GROWING_STEP"] = growStep;

        // 코드
        dic["INTERNAL_CODE_OF_TREE"] = treeCode;


        // 다국어 나온 실제 이름
        dic["NAME_OF_TREE"] = MonoSingleton<ServerDataTable>.Instance.GetLangValue("TREE_NAME_" + treeCode);

        dic["HOW_MANY_WATER"] = spentWater;

        // Using spentWater as the value lets the event total the water spent, e.g. 30 water gives
        // a value of 30.
        SendAppEvent("META_TREE_WATERED_M", spentWater, dic);
    }


    /// <summary>
    /// Reports the water spent growing a tree as a currency event, separate from the tree-watered
    /// event. A caller reporting one watering can send both with the same spentWater.
    /// </summary>
    public void SendAppEventGretelsTreeWaterConsumed(int spentWater)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID, //q: 추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //a:추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,  //a:추가 / q: 추가
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,	//a:추가
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS, //a:추가
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS, //a: SESSION_TIME_ELAPSED
            AppEventCommonParam.ParamType.SESSION_COUNT_PLAY,
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // The purpose is a fixed label, so this method only fits tree-growing spending.
        dic["CONSUMED_FOR"] = "Growing a Tree";

        dic["HOW_MANY_WATER"] = spentWater;

        // The event value equals HOW_MANY_WATER, matching the watered event.
        SendAppEvent("META_WATER_CONSUMED_M", spentWater, dic);
    }

    /// <summary>
    /// Star candy counterpart of the water-consumed event, with the same common parameters and the
    /// spent amount as the value.
    /// </summary>
    public void SendAppEventGretelsTreeStarCandyConsumed(int spentStarCandy)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID, //q: 추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //a:추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,  //a:추가 / q: 추가
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,	//a:추가
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS, //a:추가
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS, //a: SESSION_TIME_ELAPSED
            AppEventCommonParam.ParamType.SESSION_COUNT_PLAY,
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // The same label as the water event's, so both group under one CONSUMED_FOR value.
        dic["CONSUMED_FOR"] = "Growing a Tree";

        dic["HOW_MANY_STARCANDY"] = spentStarCandy;

        // The amount is sent both as HOW_MANY_STARCANDY and as the event value.
        SendAppEvent("META_STARCANDY_CONSUMED_M", spentStarCandy, dic);
    }

    /// <summary>
    /// Reports water gained. While the player's current level is at or below the garden's open
    /// level, timed replenishment (both while gone and while playing) is dropped. Other sources are
    /// still sent. With an open level of 30, level 30 skips replenish events and level 31 sends
    /// them.
    /// </summary>
    public void SendAppEventWaterEarned(int getWater, ItemEarnedBy earnedBy)
    {
        // The comparison is inclusive, so the open level itself still counts as before the feature
        // is available.
        if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo <= MonoSingleton<ServerDataTable>.Instance.GretelsTreeContentsOpenLevel)
        {
            if (earnedBy == ItemEarnedBy.Timed_Replenish__x__While_Gone || earnedBy == ItemEarnedBy.Timed_Replenish__x__While_Playing)
                return;
        }
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID, //q: 추가
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,	//a:추가
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS, //a:추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //a:추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,  //a:추가 / q: 추가
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,  //a:추가 /  q: 추가
            AppEventCommonParam.ParamType.PLAYER_HOURS_SINCE_LAST_SESSION_END, //a:추가
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        dic["HOW_MANY_WATER"] = getWater;

        // The source enum's name goes through GetLogTypeString, as with the screen-entry route.
        dic["EARNED_BY"] = GetLogTypeString(earnedBy.ToString());

        // The event value is the amount gained, e.g. 5 water gives 5.
        SendAppEvent("META_WATER_EARNED_M", getWater, dic);
    }

    /// <summary>
    /// Star candy version of the earned event with the same common list, but with no level filter:
    /// every source is reported, timed replenishment included.
    /// </summary>
    public void SendAppEventStarCandyEarned(int getStarCandy, ItemEarnedBy earnedBy)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_UID, //q: 추가
            AppEventCommonParam.ParamType.PLAYER_COIN_BALANCE_BEFORE_EVENT,	//a:추가
            AppEventCommonParam.ParamType.PLAYER_LIFE_REMAINS, //a:추가
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR, //a:추가
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,  //a:추가 / q: 추가
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,  //a:추가 /  q: 추가
            AppEventCommonParam.ParamType.PLAYER_HOURS_SINCE_LAST_SESSION_END, //a:추가
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE, //b:수정 / k, q :추가
            AppEventCommonParam.ParamType.PLATFORM, //b:추가 / k, q :추가
            AppEventCommonParam.ParamType.PLAYER_LOGGED_IN_AS //b:추가 / k, q :추가
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        dic["HOW_MANY_STARCANDY"] = getStarCandy;

        dic["EARNED_BY"] = GetLogTypeString(earnedBy.ToString());

        SendAppEvent("META_STARCANDY_EARNED_M", getStarCandy, dic);
    }

    /// <summary>
    /// Reports how many tokens a one-coin level gave. It is skipped while IsOpeningOCCDungeon is
    /// true. gid is passed through so the level-specific fields (level, stage, cleared-before,
    /// mode) describe that play.
    /// </summary>
    public void SendAppEventOneCoinGetHowManyTokens(int gid)
    {
        if (MonoSingleton<ContentsEventManager>.Instance.IsOpeningOCCDungeon())
            return;

        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS,
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY
        };
        // These GID-based types need the gid overload of SetCommonParamList; the plain overload
        // used elsewhere takes no level id.
        AppEventCommonParam.ParamTypeIncGID[] paramGIDTypes = new AppEventCommonParam.ParamTypeIncGID[]
        {
            AppEventCommonParam.ParamTypeIncGID.LEVEL_NUMBER,
            AppEventCommonParam.ParamTypeIncGID.STAGE_NUMBER,
            AppEventCommonParam.ParamTypeIncGID.IS_THIS_LEVEL_EVER_CLEARED,
            AppEventCommonParam.ParamTypeIncGID.LEVEL_GAME_MODE
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes, paramGIDTypes, gid);

        // The count comes from m_TempBox, so it must hold this level's tokens before the call.
        int tokenCount = m_TempBox.GetTokenCountInLevel;
        dic["TOKEN_FOUND"] = tokenCount;

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        // The value is inverted against the count: 1.0 when no token was found and 0.0 for one or
        // more, so the value flags empty plays.
        float value = (tokenCount == 0) ? 1.0f : 0.0f;
        SendAppEvent("ONECOIN_GET_HOW_MANY_TOKENS_M", value, dic);
    }

    /// <summary>
    /// Reports that token collection finished, unless the dungeon is opening. Elapsed time is
    /// measured from m_TempBox.FirstGetTokenTime to now. After sending, the level counter is reset,
    /// so it must be read into the dictionary first.
    /// </summary>
    public void SendAppEventOneCoinGetTokenComplete()
    {
        if (MonoSingleton<ContentsEventManager>.Instance.IsOpeningOCCDungeon())
            return;

        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_LEVEL_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS,
            AppEventCommonParam.ParamType.SESSION_COUNT_PLAY,
            AppEventCommonParam.ParamType.PLAYER_TOTAL_SPENT_IN_DOLLAR,
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.PLAYER_UID,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // Both sides are timestamp integers, so the difference is in the same unit
        // ConvertToTimestamp returns; the next line treats it as seconds.
        int second = Utils.ConvertToTimestamp(DateTime.UtcNow) - m_TempBox.FirstGetTokenTime;

        // Integer division drops the remainder: 150 seconds gives 2 minutes and 59 seconds gives
        // 0.
        dic["MINUTES_SPENT_TO_COMPLETE"] = second / 60;
        dic["COUNT_LEVELS_TO_COMPLETE"] = m_TempBox.LevelCountForTokenTime;
        dic["DUNGEON_OPEN_COUNT"] = m_TempBox.DungeonOpenCount;

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        // The value is 0.0 when the dungeon has never opened and 1.0 otherwise, whatever the
        // count.
        float value = (m_TempBox.DungeonOpenCount == 0) ? 0.0f : 1.0f;
        SendAppEvent("ONECOIN_GET_TOKEN_COMPLETE_M", value, dic);

        // The reset happens after the counter was copied into the event. Writing it to PlayerPrefs
        // as well keeps a restart from restoring the old count. FirstGetTokenTime is not reset
        // here.
        m_TempBox.LevelCountForTokenTime = 0;
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.OCCLevelCountForTokenTime), m_TempBox.LevelCountForTokenTime);
    }

    /// <summary>
    /// Reports a dungeon opening. There is no IsOpeningOCCDungeon guard here, unlike the token
    /// events, and the value marks whether the player has paid.
    /// </summary>
    public void SendAppEventOneCoinWhenDungeonOpens()
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS,
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        // The open count is read from m_TempBox as it stands, so the caller decides whether it
        // already includes this opening.
        dic["DUNGEON_OPEN_COUNT"] = m_TempBox.DungeonOpenCount;

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        float value = MonoSingleton<PlayerDataManager>.Instance.IsPayUser() ? 1.0f : 0.0f;
        SendAppEvent("ONECOIN_WHEN_DUNGEON_OPENS_M", value, dic);
    }

    /// <summary>
    /// Reports the start of a one-coin level. level is 1-based: ClearCountPerLevel and
    /// FailCountPerLevel are read at level - 1, so level 1 reads index 0. level must be at least 1
    /// and within both arrays or the read throws.
    /// </summary>
    public void SendAppEventOneCoinLevelStarted(int level)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.SESSION_TIME_IN_SECONDS,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY,
            AppEventCommonParam.ParamType.BUFFS_APPLIED,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        dic["ONECOIN_LEVEL_NUMBER"] = level;
        bool isUsedPreBooster = false;
        // The loop sets the flag if any pre-booster slot is marked; it does not stop early, so it
        // always scans the whole array.
        for (int i = 0; i < MonoSingleton<PlayerDataManager>.Instance.markPreBooster.Length; i++)
        {
            if (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[i])
                isUsedPreBooster = true;
        }

        dic["PREBOOSTER_USED_OR_NOT"] = isUsedPreBooster ? "YES" : "NO";

        // The three booster keys read fixed indexes 0 to 2, so markPreBooster must have at least
        // three entries, and each slot maps to one fixed label.
        dic["BOOSTER_SET_1"] = (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[0]) ? "+3 MOVE" : "NONE";
        dic["BOOSTER_SET_2"] = (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[1]) ? "2*2 block +2" : "NONE";
        dic["BOOSTER_SET_3"] = (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[2]) ? "3*3 block +2" : "NONE";

        dic["PREVIOUSLY_CLEARED_COUNT"] = m_TempBox.ClearCountPerLevel[level-1];
        dic["PREVIOUSLY_FAIL_COUNT"] = m_TempBox.FailCountPerLevel[level - 1];
        // The retry flag is only read here; the level-result event clears it.
        dic["WAS_IT_RETRY"] = m_TempBox.IsUsedRetryChance ? "YES" : "NO";

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        // Every start sends 1.0, so the value totals level starts.
        float value = 1.0f;
        SendAppEvent("ONECOIN_LEVEL_STARTED_M", value, dic);
    }

    /// <summary>
    /// Reports clearing the dungeon, with the number of dungeon levels played and the time left on
    /// the dungeon.
    /// </summary>
    public void SendAppEventOneCoinClearDungeon()
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.PLAYER_STAGE_HIGHEST_PLAYABLE,
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        dic["PLAYED_COUNT"] = m_TempBox.DungeonLevelPlayCount;
        // Dividing by 3600 turns a seconds count into hours, e.g. 7200 gives 2.
        dic["REMAIN_HOURS_OF_DUNGEON"] = (MonoSingleton<ContentsEventManager>.Instance.GetOCCDungeonRemainTime() / 3600);

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        float value = MonoSingleton<PlayerDataManager>.Instance.IsPayUser() ? 1.0f : 0.0f;
        SendAppEvent("ONECOIN_CLEAR_DUNGEON_M", value, dic);
    }

    /// <summary>
    /// Reports the player's choice on the ad retry offer for a dungeon level. The value is 1.0 when
    /// retry was chosen and 0.0 when declined.
    /// </summary>
    public void SendAppEventOneCoinAdsRetry(int level, bool selectedRetry)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);

        dic["RETRY_OR_NOT"] = (selectedRetry ? "YES" : "NO");
        dic["ONECOIN_LEVEL_NUMBER"] = level;
        // The fail count comes from m_TempBox.DungeonLevelFailCount, not the per-level arrays used
        // at level start.
        dic["PREVIOUSLY_FAILED_COUNT"] = m_TempBox.DungeonLevelFailCount;

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        float value = selectedRetry ? 1.0f : 0.0f;
        SendAppEvent("ONECOIN_ADS_RETRY_M", value, dic);
    }

    /// <summary>
    /// Reports the result of a one-coin level, despite the name covering failures too: isCleared
    /// picks CLEAR or FAIL and makes the value 1.0 or 0.0.
    /// </summary>
    public void SendAppEventOneCoinLevelSucceed(int level, bool isCleared, int remainMoveCount)
    {
        AppEventCommonParam.ParamType[] paramTypes = new AppEventCommonParam.ParamType[]
        {
            AppEventCommonParam.ParamType.DID_PLAYER_EVER_PAY,
            AppEventCommonParam.ParamType.NUMBER_OF_ITEMS_USED,
            AppEventCommonParam.ParamType.BUFFS_APPLIED,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_INSTALL,
            AppEventCommonParam.ParamType.PLAYER_DAYS_SINCE_LAST_LOGIN,
            AppEventCommonParam.ParamType.TIME_STAMP_DAY
        };
        Dictionary<string, object> dic = new Dictionary<string, object>();
        AppEventCommonParameters.SetCommonParamList(dic, paramTypes);
        
        dic["ONECOIN_LEVEL_NUMBER"] = level;
        dic["CLEAR_OR_FAIL"] = (isCleared ? "CLEAR" : "FAIL");

        bool isUsedPrebooster = false;
        // This is the same any-slot check as at level start, so both events agree on
        // PREBOOSTER_USED_OR_NOT for the same booster marks.
        for (int i = 0; i < MonoSingleton<PlayerDataManager>.Instance.markPreBooster.Length; i++)
        {
            if (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[i])
                isUsedPrebooster = true;
        }
        dic["PREBOOSTER_USED_OR_NOT"] = isUsedPrebooster ? "YES" : "NO";

        dic["BOOSTER_SET_1"] = (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[0]) ? "+3 MOVE" : "NONE";
        dic["BOOSTER_SET_2"] = (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[1]) ? "2*2 block +2" : "NONE";
        dic["BOOSTER_SET_3"] = (MonoSingleton<PlayerDataManager>.Instance.markPreBooster[2]) ? "3*3 block +2" : "NONE";

        dic["NUMBER_OF_MOVES_LEFT"] = remainMoveCount;
        dic["WAS_IT_RETRY"] = (m_TempBox.IsUsedRetryChance ? "YES" : "NO");

        // The flag is cleared only after WAS_IT_RETRY has been written, so this result still
        // reports the retry. The next level reports NO unless the flag is set again.
        m_TempBox.IsUsedRetryChance = false;

        // Five fixed slots, ITEM_TYPE_USED_1 to ITEM_TYPE_USED_5, follow the order in
        // listUsedBoosterOrder. With two boosters used, slots 1 and 2 get their names and 3 to 5
        // get "NONE". Boosters beyond the fifth are not reported.
        for (int i = 0; i < 5; i++)
        {
            string boosterType = "NONE";
            if (i < m_TempBox.listUsedBoosterOrder.Count)
                boosterType = AppEventCommonParameters.GetBoosterName(m_TempBox.listUsedBoosterOrder[i]);
            dic[string.Format("ITEM_TYPE_USED_{0}", i + 1)] = boosterType;
        }

        AppEventCommonParameters.SetParam(dic, AppEventCommonParam.ParamType.PLAYER_UID);

        float value = isCleared ? 1.0f : 0.0f;
        SendAppEvent("ONECOIN_LEVEL_SUCCEED_M", value, dic);
    }

    #endregion

}
