/// <summary>
/// Sends an empty version-check request and passes the ResPacketVersionCheck response, whose
/// m_VERSION_CHECK holds the update fields, to the callback.
/// </summary>
public class NetRequestVersionCheck : NetRequestBase
{
    private const string subUrl = "m_json_version.php";

    public static void Request(WebCommand<ResPacketVersionCheck>.NetReqCompleteHandler callback)
    {
        ReqPacketVersionCheck req = new ReqPacketVersionCheck();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketVersionCheck>.MakeForm(
                subUrl, req, (res) => { callback(res); }
            )
        );
    }
}
