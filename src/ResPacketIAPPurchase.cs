/// <summary>The reply to a verified coin purchase, with the player's new balance.</summary>
[System.Serializable]
public class ResPacketIAPPurchase : ResPacketBase, IPacketBaseError
{
    public PacketDataOnlyMyInfo m_BUY_COIN;

    public bool IsError()
    {
        return m_BUY_COIN == null || m_BUY_COIN.IsError();
    }
}
