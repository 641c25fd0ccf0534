/// <summary>Claims the rewards of a finished league.</summary>
[System.Serializable]
public class ReqPacketLeagueReward : ReqPacketBase
{
    /// <summary>
    /// Fields are serialized by name, so each must match the server's form field; the three kind
    /// and count pairs carry up to three rewards.
    /// </summary>
    public int league;
    public string start_date;
    public int rank;
    public int is_raising;
    public int reward_kind_1;
    public int reward_count_1;
    public int reward_kind_2;
    public int reward_count_2;
    public int reward_kind_3;
    public int reward_count_3;
}
