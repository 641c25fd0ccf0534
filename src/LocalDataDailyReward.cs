using System;

/// <summary>The daily reward's state as kept on the device.</summary>
[Serializable]
public class LocalDataDailyReward
{
    public int buff_id;
    public int buff_time;
    public int days;
    public int gain;
    public int next_date;
    public int reward_count;
    public DateTime rewardDateTime;
    public DateTime nextDateTime;
}
