/// <summary>The reply to a gift (life) sent to friends: the friends it reached.</summary>
[System.Serializable]
public class ResPacketGiftSend : ResPacketBase, IPacketBaseError
{
    public PacketDataSendMessageInfo m_GIFT_SEND;

    public bool IsError()
    {
        return m_GIFT_SEND == null || m_GIFT_SEND.IsError();
    }
}
