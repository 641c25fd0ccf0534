/// <summary>Starts a level of the one-coin challenge.</summary>
[System.Serializable]
public class ReqPacketOneCoinChallengeStart : ReqPacketBase
{
    public int gid;
    public int oid;
    public string s_bid;
}
