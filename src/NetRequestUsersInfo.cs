/// <summary>
/// Requests users' game info with a packet built by the caller, first stamping it with IAPManager's
/// current subscription status, so the caller's packet is modified in place.
/// </summary>
public class NetRequestUsersInfo : NetRequestBase
{
    private const string subUrl = "m_json_gameinfo.php";

    public static void Request(ReqPacketUsersInfo req, WebCommand<ResPacketUsersInfo>.NetReqCompleteHandler callback)
    {
        req.is_subscription_status = IAPManager.subscriptionStatus;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
                WebCommand<ResPacketUsersInfo>.MakeForm(
                    subUrl, req, (res) => { callback(res); }
                )
            );
    }
}
