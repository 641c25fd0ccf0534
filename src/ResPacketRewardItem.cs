/// <summary>
/// Reward response whose error state is read from the m_REWARD user-info payload.
/// </summary>
[System.Serializable]
public class ResPacketRewardItem : ResPacketBase, IPacketBaseError
{
    public PacketDataGenericUserinfo m_REWARD;

    public bool IsError()
    {
        return m_REWARD.IsError();
    }

}
