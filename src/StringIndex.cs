/// <summary>The keys of the values that the game keeps in the device's preferences.</summary>
public enum StringIndex
{
    AbnormalTermination,
    LastPlayedGid,
    IsDecreasingLife,
    IsResetOneCoinChallenge,
    AmazonMissionComplete,
    OCCLevelCountForTokenTime,
}
