/// <summary>The state of a daily reward.</summary>
public enum DailyRewardStatus
{
    None,
    Receivable,
    Received,
}
