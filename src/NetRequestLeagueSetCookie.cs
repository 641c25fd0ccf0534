/// <summary>Adds cookies (league points) to the player's league score; the reply is not needed.</summary>
public class NetRequestLeagueSetCookie : NetRequestBase
{
    private const string subUrl = "m_json_league_set_cookie.php";

    public static void Request(int cookie)
    {
        ReqPacketLeagueSetCookie req = new ReqPacketLeagueSetCookie();
        req.cookie = cookie;
        MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketBase>.MakeForm(subUrl, req));
    }
}
