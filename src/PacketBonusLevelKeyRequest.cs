/// <summary>
/// Packet shapes for sending bonus level keys; the response reports an error whenever its nested
/// key send block does.
/// </summary>
[System.Serializable]
public class ReqPacketBonusLevelKey : ReqPacketBase
{
    public string action_type;
    public int i_uid_cnt;
    public string s_uid;
    public string send_type;
}

[System.Serializable]
public class ResPacketBonusLevelKeyRequest : ResPacketBase, IPacketBaseError
{
    public PacketDataSendMessageInfo m_KEY_SEND;

    public bool IsError()
    {
        return m_KEY_SEND.IsError();
    }
}
