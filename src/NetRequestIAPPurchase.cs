/// <summary>Has the server verify a coin purchase and give the coins.</summary>
public class NetRequestIAPPurchase : NetRequestBase
{
    private const string subUrl = "m_json_buy_coin.php";

    public static void Request(ReqPacketIAPPurchase req, WebCommand<ResPacketIAPPurchase>.NetReqCompleteHandler callback)
    {

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketIAPPurchase>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
