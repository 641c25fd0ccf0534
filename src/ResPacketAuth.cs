/// <summary>The reply to the login: the encrypted signed key of the session.</summary>
[System.Serializable]
public class ResPacketAuth : ResPacketBase, IPacketBaseError
{
    public PacketDataAuth m_AUTH;

    public bool IsError()
    {
        return m_AUTH == null || m_AUTH.IsError();
    }
}
