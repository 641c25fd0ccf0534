/// <summary>Reads the result of the player's last league.</summary>
public class NetRequestLeagueResult : NetRequestBase
{
    private const string subUrl = "m_json_league_result.php";

    /// <summary>
    /// Same shape as the league-info request: a bare base packet to its own page, with the response
    /// handed to callback without error checks.
    /// </summary>
    public static void Request(WebCommand<ResPacketLeagueResult>.NetReqCompleteHandler callback)
    {
        ReqPacketBase req = new ReqPacketBase();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketLeagueResult>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
