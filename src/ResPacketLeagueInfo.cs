/// <summary>The player's league this week.</summary>
[System.Serializable]
public class ResPacketLeagueInfo : ResPacketBase, IPacketBaseError
{
    public PacketDataLeagueInfo m_LEAGUE_INFO;

    /// <summary>
    /// True when the league block is absent or reports its own error.
    /// </summary>
    public bool IsError()
    {
        return m_LEAGUE_INFO == null || m_LEAGUE_INFO.IsError();
    }
}
