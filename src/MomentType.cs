/// <summary>The moments that Amazon challenge missions are completed at, in the order of AmazonMissionManager.momentIDs.</summary>
public enum MomentType
{
    Clear30Level,
    ClearDailyBonusLevel,
    ClearOneCoinChallenge,
}
