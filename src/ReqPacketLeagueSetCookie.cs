/// <summary>Adds cookies (league points) to the player's league score.</summary>
[System.Serializable]
public class ReqPacketLeagueSetCookie : ReqPacketBase
{
    public int cookie;
}
