/// <summary>
/// Posts an item exchange request built by the caller; unlike most calls here it passes three
/// explicit boolean flags (false, true, false) to MakeForm.
/// </summary>
public class NetRequestBuyItem : NetRequestBase
{
    private const string subUrl = "m_json_exchange_item.php";

    public static void Request(ReqPacketBuyItem req, WebCommand<ResPacketBuyItem>.NetReqCompleteHandler callback)
    {
        var msg = WebCommand<ResPacketBuyItem>.MakeForm(subUrl, req, res => { callback.Invoke(res); }, false, true, false);
        NetworkManager.Instance.StartNetwork(msg);
    }
}
