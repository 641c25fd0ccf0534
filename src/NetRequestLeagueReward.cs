/// <summary>Claims the rewards of a finished league.</summary>
public class NetRequestLeagueReward : NetRequestBase
{
    private const string subUrl = "m_json_league_reward.php";

    /// <summary>
    /// Unlike its siblings, the caller builds the packet, so league, rank and the reward fields
    /// must be filled before this call.
    /// </summary>
    public static void Request(ReqPacketLeagueReward req, WebCommand<ResPacketLeagueReward>.NetReqCompleteHandler callback)
    {

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketLeagueReward>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
