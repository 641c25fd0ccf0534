/// <summary>Sends a gift (a life) to the friends of a comma list.</summary>
public class NetRequestGiftSend : NetRequestBase
{
    private const string subUrl = "m_json_gift_send.php";

    public static void Request(string s_uid, string action_type, string send_type, WebCommand<ResPacketGiftSend>.NetReqCompleteHandler callback)
    {
        ReqPacketGiftSend req = new ReqPacketGiftSend();
        req.s_uid = s_uid;
        req.action_type = action_type;
        req.send_type = send_type;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketGiftSend>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
