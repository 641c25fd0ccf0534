/// <summary>Starts a level to help a friend.</summary>
public class NetRequestHelpGameStart : NetRequestBase
{
    private const string subUrl = "m_json_game_help_start.php";

    /// <summary>
    /// Puts the friend's uid and the level id gid into the packet, then starts the request; the
    /// response reaches callback unchanged through the wrapping lambda.
    /// </summary>
    public static void Request(string friendUid, int gid, WebCommand<ResPacketHelpGameStart>.NetReqCompleteHandler callback)
    {
        ReqPacketHelpGameStart req = new ReqPacketHelpGameStart();
        req.f_uid = friendUid;
        req.gid = gid;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketHelpGameStart>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
