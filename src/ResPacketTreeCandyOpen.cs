/// <summary>
/// Tree candy open response whose IsError defers to the m_TREE_CANDY_OPEN payload.
/// </summary>
[System.Serializable]
public class ResPacketTreeCandyOpen : ResPacketBase
{
    public PacketDataTreeCandyOpen m_TREE_CANDY_OPEN;

    public bool IsError()
    {
        return m_TREE_CANDY_OPEN.IsError();
    }
}
