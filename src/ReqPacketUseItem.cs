/// <summary>
/// Item-use request carrying gid and target_id, and its response, whose error state comes from the
/// m_USE_ITEM payload.
/// </summary>
[System.Serializable]
public class ReqPacketUseItem : ReqPacketBase
{
    public int gid;
    public int target_id;
}

[System.Serializable]
public class ResPacketUseItem : ResPacketBase
{
    public PacketDataUseItem m_USE_ITEM;

    public bool IsError()
    {
        return m_USE_ITEM.IsError();
    }
}
