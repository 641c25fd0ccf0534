/// <summary>Reads the player's messages.</summary>
public class NetRequestMessageCenter : NetRequestBase
{
    private const string subUrl = "m_json_message_center.php";

    /// <summary>
    /// Reads messages with the bare base packet and forwards the response to callback without
    /// checking it for errors.
    /// </summary>
    public static void Request(WebCommand<ResPacketMessageCenter>.NetReqCompleteHandler callback)
    {
        ReqPacketBase req = new ReqPacketBase();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketMessageCenter>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
