/// <summary>Reads the player's league this week.</summary>
public class NetRequestLeagueInfo : NetRequestBase
{
    private const string subUrl = "m_json_league_info.php";

    /// <summary>
    /// Needs nothing beyond the base packet; the response goes straight to callback, with no error
    /// check here, so callers must test it.
    /// </summary>
    public static void Request(WebCommand<ResPacketLeagueInfo>.NetReqCompleteHandler callback)
    {
        ReqPacketBase req = new ReqPacketBase();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketLeagueInfo>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
