/// <summary>The daily bonus level's reward boxes.</summary>
public class PopupDailyBonusLevelReward : Popup
{
    public const int MaxRewardBox = 3;
}
