/// <summary>The result of the player's last league.</summary>
[System.Serializable]
public class ResPacketLeagueResult : ResPacketBase, IPacketBaseError
{
    public PacketDataLeagueResult m_LEAGUE_RESULT;

    public bool IsError()
    {
        return m_LEAGUE_RESULT == null || m_LEAGUE_RESULT.IsError();
    }
}
