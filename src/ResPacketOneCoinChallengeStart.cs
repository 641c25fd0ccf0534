/// <summary>The start of a one-coin challenge level.</summary>
[System.Serializable]
public class ResPacketOneCoinChallengeStart : ResPacketBase, IPacketBaseError
{
    public PacketDataOneCoinChallenge m_GAME_ONECOIN_START;

    public bool IsError()
    {
        return m_GAME_ONECOIN_START == null || m_GAME_ONECOIN_START.IsError();
    }
}
