/// <summary>The reply to a league reward claim, with the player's new balance.</summary>
[System.Serializable]
public class ResPacketLeagueReward : ResPacketBase, IPacketBaseError
{
    public PacketDataLeagueReward m_LEAGUE_REWARD;

    public bool IsError()
    {
        return m_LEAGUE_REWARD == null || m_LEAGUE_REWARD.IsError();
    }
}
