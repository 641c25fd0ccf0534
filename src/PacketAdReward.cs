/// <summary>
/// Packet shapes for the ad reward call; the quantity travels as text, and the response defers its
/// error check to the nested reward data.
/// </summary>
[System.Serializable]
public class ReqPacketAdReward : ReqPacketBase
{
    public string reward_quantity;
    public string reward_type;
}

[System.Serializable]
public class ResPacketAdReward : ResPacketBase, IPacketBaseError
{
    public PacketDataAdReward m_AD_REWARD;

    public bool IsError()
    {
        return m_AD_REWARD.IsError();
    }
}
