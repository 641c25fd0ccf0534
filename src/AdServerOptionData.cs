/// <summary>The server's settings of one kind of rewarded ad: whether it is on and how often it may be watched a day.</summary>
public class AdServerOptionData
{
    /// <summary>Whether the viral-time ad has been offered since the viral timer last started.</summary>
    public static bool viralTimeAdsShown;

    public bool isUse = true;
    public int ViewD1Max = 5;
    public int ViewD1Count;

    public bool IsEnableAd()
    {
        return isUse && ViewD1Count < ViewD1Max;
    }
}
