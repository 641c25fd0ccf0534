/*
 * Users-info response that wraps m_GAME_INFO, whose own IsError decides the error state.
 */
using System;

[System.Serializable]
public class ResPacketUsersInfo : ResPacketBase, IPacketBaseError
{
    public PacketDataGameInfo m_GAME_INFO;

    public bool IsError()
    {
        return m_GAME_INFO.IsError();
    }
}
