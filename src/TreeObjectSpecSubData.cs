/// <summary>
/// Unpacks one packet row for a single grow step. Its id, costs and reward probability are copied,
/// and the six numbered reward columns become six TreeObjectSpecSubRewardData entries. Their
/// weights are summed into TotalRewardWeight, which is the denominator for each entry's
/// RewardProbWeight. For weights 10, 30, 0, 0, 0, 60 the total is 100, so the second entry's share
/// is 30 of 100 and the zero-weight entries have none.
/// </summary>
public class TreeObjectSpecSubRewardData
{
    public int RewardCount; //개수
    public int RewardProbWeight;//확률 	가중치
    public int RewardTypeIndex; //id	순번	보상타입
}

public class TreeObjectSpecSubData
{
    public int GrowWaterCost; // grow_cost	성장비용
    public int Id; // id	나무아이디
    public int OpenCost; //open_cost	개방비용
    public int RewardProb; //reward_probability	보상 확률
    /// <summary>
    /// The array is sized by TreeObjectSpecData.MaxRewardCount, which is 6 and matches the six
    /// fixed fills in the constructor. Lowering that constant makes the fill at index 5 throw, and
    /// raising it leaves the extra slots null.
    /// </summary>
    public TreeObjectSpecSubRewardData[] RewardDatas = new TreeObjectSpecSubRewardData[TreeObjectSpecData.MaxRewardCount]; //보상조건 보상타입별 구조체

    /// <summary>
    /// This is the sum of all six weights, zeros included. It is computed once in the constructor
    /// and is not updated if RewardDatas entries are changed later.
    /// </summary>
    public int TotalRewardWeight;

    public TreeObjectSpecSubData(PacketDataSpecTree data)
    {
        Id = data.id;
        OpenCost = data.open_cost;
        GrowWaterCost = data.grow_cost;
        RewardProb = data.reward_probability;
        // The total is reset here because each of the six blocks below adds its weight to it.
        TotalRewardWeight = 0;

        RewardDatas[0] = new TreeObjectSpecSubRewardData();
        RewardDatas[0].RewardTypeIndex = data.reward_id_1;
        RewardDatas[0].RewardCount = data.reward_count_1;
        RewardDatas[0].RewardProbWeight = data.reward_weight_1;
        TotalRewardWeight += data.reward_weight_1;

        RewardDatas[1] = new TreeObjectSpecSubRewardData();
        RewardDatas[1].RewardTypeIndex = data.reward_id_2;
        RewardDatas[1].RewardCount = data.reward_count_2;
        RewardDatas[1].RewardProbWeight = data.reward_weight_2;
        TotalRewardWeight += data.reward_weight_2;

        RewardDatas[2] = new TreeObjectSpecSubRewardData();
        RewardDatas[2].RewardTypeIndex = data.reward_id_3;
        RewardDatas[2].RewardCount = data.reward_count_3;
        RewardDatas[2].RewardProbWeight = data.reward_weight_3;
        TotalRewardWeight += data.reward_weight_3;

        RewardDatas[3] = new TreeObjectSpecSubRewardData();
        RewardDatas[3].RewardTypeIndex = data.reward_id_4;
        RewardDatas[3].RewardCount = data.reward_count_4;
        RewardDatas[3].RewardProbWeight = data.reward_weight_4;
        TotalRewardWeight += data.reward_weight_4;

        RewardDatas[4] = new TreeObjectSpecSubRewardData();
        RewardDatas[4].RewardTypeIndex = data.reward_id_5;
        RewardDatas[4].RewardCount = data.reward_count_5;
        RewardDatas[4].RewardProbWeight = data.reward_weight_5;
        TotalRewardWeight += data.reward_weight_5;

        RewardDatas[5] = new TreeObjectSpecSubRewardData();
        RewardDatas[5].RewardTypeIndex = data.reward_id_6;
        RewardDatas[5].RewardCount = data.reward_count_6;
        RewardDatas[5].RewardProbWeight = data.reward_weight_6;
        TotalRewardWeight += data.reward_weight_6;
    }
}
