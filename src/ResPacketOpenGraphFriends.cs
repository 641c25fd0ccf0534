/// <summary>
/// Friends response whose IsError defers to m_OG_FRIENDS, so that payload must be non-null.
/// </summary>
[System.Serializable]
public class ResPacketOpenGraphFriends : ResPacketBase, IPacketBaseError
{
    public PacketDataOpenGraphFriends m_OG_FRIENDS;

    public bool IsError()
    {
        return m_OG_FRIENDS.IsError();
    }
}
