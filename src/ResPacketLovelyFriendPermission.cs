/// <summary>The reply to the lovely-friend permission, with the player's extra info.</summary>
[System.Serializable]
public class ResPacketLovelyFriendPermission : ResPacketBase, IPacketBaseError
{
    public PacketDataLovelyFriendPermission m_SET_USER_EXTRA_INFO;

    public bool IsError()
    {
        return m_SET_USER_EXTRA_INFO == null || m_SET_USER_EXTRA_INFO.IsError();
    }
}
