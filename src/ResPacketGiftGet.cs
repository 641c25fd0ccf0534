/// <summary>The reply to a gift taken from the message center, with the player's new balance.</summary>
[System.Serializable]
public class ResPacketGiftGet : ResPacketBase, IPacketBaseError
{
    public PacketDataReceiveMessageInfo m_GIFT_GET;

    public bool IsError()
    {
        return m_GIFT_GET == null || m_GIFT_GET.IsError();
    }
}
