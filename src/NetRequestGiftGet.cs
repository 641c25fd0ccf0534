/// <summary>Takes a gift of the message center: from friends by a comma list of them, or the gift of a message.</summary>
public class NetRequestGiftGet : NetRequestBase
{
    private const string subUrl = "m_json_gift_get.php";

    public static void Request(string s_uid, string action_type, string send_type, WebCommand<ResPacketGiftGet>.NetReqCompleteHandler callback)
    {
        ReqPacketGiftGet req = new ReqPacketGiftGet();
        req.s_uid = s_uid;
        req.action_type = action_type;
        req.send_type = send_type;
        Request(req, callback);
    }

    public static void Request(ReqPacketGiftGet req, WebCommand<ResPacketGiftGet>.NetReqCompleteHandler callback)
    {
        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketGiftGet>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
