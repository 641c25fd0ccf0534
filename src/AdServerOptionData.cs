/// <summary>The server's settings of one kind of rewarded ad: whether it is on, how often it may be watched a day, how often it was, and its reward.</summary>
public class AdServerOptionData
{
    /// <summary>Whether the viral-time ad has been offered since the viral timer last started.</summary>
    public static bool viralTimeAdsShown;

    public bool isUse;
    public int ViewD1Max;
    public int ViewD1Count;
    public int RewardCount;

    public bool IsEnableAd()
    {
        return isUse && ViewD1Count < ViewD1Max;
    }
}
