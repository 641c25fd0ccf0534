/// <summary>
/// Request and response shapes for the item exchange call; the response reports an error whenever
/// its nested exchange data does.
/// </summary>
[System.Serializable]
public class ReqPacketBuyItem : ReqPacketBase
{
    public int free;
    public int gid;
    public int target_id;
    public int target_type;    
}

[System.Serializable]
public class ResPacketBuyItem : ResPacketBase, IPacketBaseError
{
    public PacketDataBuyItem m_EXCHANGE_ITEM;

    public bool IsError()
    {
        return m_EXCHANGE_ITEM.IsError();
    }
}
