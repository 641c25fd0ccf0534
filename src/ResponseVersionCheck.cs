/// <summary>
/// Version-check payload and the response that wraps it in m_VERSION_CHECK, which has no IsError
/// method.
/// </summary>
[System.Serializable]
public class PacketDataVersionCheck
{
    public string check_msg;
    public string force_update;
    public string go_url;
    public int is_check;
    public string message;
    public bool state;
    public string version;
}

[System.Serializable]
public class ResPacketVersionCheck : ResPacketBase
{
    public PacketDataVersionCheck m_VERSION_CHECK;
}
