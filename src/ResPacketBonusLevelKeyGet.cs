/// <summary>
/// Reply to a key claim; an error in its nested key data marks the whole reply as failed.
/// </summary>
[System.Serializable]
public class ResPacketBonusLevelKeyGet : ResPacketBase, IPacketBaseError
{
    public PacketDataReceiveBonusLevelKey m_KEY_GET;

    public bool IsError()
    {
        return m_KEY_GET.IsError();
    }
}
