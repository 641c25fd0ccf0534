/// <summary>Today's subscription reward.</summary>
[System.Serializable]
public class ResPacketGetSubscriptionReward : ResPacketBase, IPacketBaseError
{
    public PacketDataGetSubscriptionReward m_SUBSCRIPTION_REWARD;

    /// <summary>
    /// An absent reward block counts as an error, so after a false IsError callers can read
    /// m_SUBSCRIPTION_REWARD without a null check.
    /// </summary>
    public bool IsError()
    {
        return m_SUBSCRIPTION_REWARD == null || m_SUBSCRIPTION_REWARD.IsError();
    }
}
