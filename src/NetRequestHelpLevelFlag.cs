/// <summary>
/// Posts an empty ReqPacketHelpLevelFlag form through the NetworkManager singleton and passes the
/// ResPacketBase response straight to the caller's callback.
/// </summary>
public class NetRequestHelpLevelFlag : NetRequestBase
{
    private const string subUrl = "m_json_game_help_flag.php";

    public static void Request(WebCommand<ResPacketBase>.NetReqCompleteHandler callback)
    {
        ReqPacketHelpLevelFlag req = new ReqPacketHelpLevelFlag();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketBase>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
