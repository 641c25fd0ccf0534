/// <summary>The start of a level played to help a friend, with the player's record on it.</summary>
[System.Serializable]
public class ResPacketHelpGameStart : ResPacketBase, IPacketBaseError
{
    public PacketDataGameStart m_GAME_HELP_START;

    public bool IsError()
    {
        return m_GAME_HELP_START == null || m_GAME_HELP_START.IsError();
    }
}
