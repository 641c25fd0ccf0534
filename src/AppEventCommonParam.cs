/// <summary>The common parameters that the analytics events carry, computed by AppEventCommonParameters.</summary>
public class AppEventCommonParam
{
    /// <summary>
    /// Each member's name is written verbatim as the parameter key, so renaming a member changes
    /// the key the events report.
    /// </summary>
    public enum ParamType
    {
        PLAYER_UID,
        PLAYER_LEVEL_HIGHEST_PLAYABLE,
        PLAYER_STAGE_HIGHEST_PLAYABLE,
        PLAYER_LOGGED_IN_AS,
        PLATFORM,
        TIME_STAMP_DAY,
        TIME_STAMP_TIME_IN_A_DAY,
        PLAYER_NUMBER_OF_GAME_FRIENDS,
        PLAYER_TOTAL_SPENT_IN_DOLLAR,
        DID_PLAYER_EVER_PAY,
        PLAYER_LIFE_REMAINS,
        PLAYER_COIN_BALANCE_BEFORE_EVENT,
        PLAYER_WATER_REMAINS_BEFORE_EVENT,
        PLAYER_STARCANDY_REMAINS_BEFORE_EVNET,
        SESSION_TIME_IN_SECONDS,
        SESSION_TIME_IN_MINUTES,
        SESSION_COUNT_PLAY,
        PLAYER_DAYS_SINCE_INSTALL,
        PLAYER_DAYS_SINCE_LAST_LOGIN,
        PLAYER_HOURS_SINCE_LAST_SESSION_END,
        BUFFS_APPLIED,
        NUMBER_OF_ITEMS_USED,
        PREVIOUSLY_CLEARED_COUNT,
    }

    /// <summary>
    /// These kinds depend on a level id that is passed along with them. SetParamIncGID works out
    /// each one from that id and the player's played-level records.
    /// </summary>
    public enum ParamTypeIncGID
    {
        LEVEL_NUMBER,
        STAGE_NUMBER,
        LEVEL_GAME_MODE,
        IS_FIRST_CLEAR,
        IS_THIS_LEVEL_EVER_CLEARED,
    }
}
