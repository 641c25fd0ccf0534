/// <summary>The player's messages: gifts, help requests and service rewards.</summary>
[System.Serializable]
public class ResPacketMessageCenter : ResPacketBase, IPacketBaseError
{
    public PacketDataMessageCenter m_MESSAGE_CENTER;

    public bool IsError()
    {
        return m_MESSAGE_CENTER == null || m_MESSAGE_CENTER.IsError();
    }
}
