using System;

/// <summary>The daily spin reward's state as kept on the device.</summary>
[Serializable]
public class LocalDataDailySpinReward
{
    public int rid;
    public int reward_type;
    public int reward_count;
    public int active_time;
    public int left_time;
    public int gain;
    public DateTime rewardDateTime;
    public DateTime nextDateTime;
}
