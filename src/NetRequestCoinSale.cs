/// <summary>
/// Fetches coin sale data with a request that carries only the shared base fields, passing the
/// response straight to the callback.
/// </summary>
public class NetRequestCoinSale : NetRequestBase
{
    private const string subUrl = "m_json_coin_sale.php";

    public static void Request(WebCommand<ResPacketCoinSale>.NetReqCompleteHandler callback)
    {
        ReqPacketCoinSale cs_req = new ReqPacketCoinSale();

        var msg = WebCommand<ResPacketCoinSale>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

        NetworkManager.Instance.StartNetwork(msg);
    }
}
