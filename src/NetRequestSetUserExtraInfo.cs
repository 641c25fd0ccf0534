/// <summary>
/// Writes one named integer field of the user's extra info on the server. The callback is optional,
/// and the request is sent whether or not one is given.
/// </summary>
public class NetRequestSetUserExtraInfo : NetRequestBase
{
    private const string subUrl = "m_json_set_user_extra_info.php";

    public static void Request(string field, int value, WebCommand< ResPacketSetUserExtraInfo >.NetReqCompleteHandler callback = null)
    {
        ReqPacketSetUserExtraInfo req = new ReqPacketSetUserExtraInfo();
        req.field = field;
        req.value = value;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketSetUserExtraInfo>.MakeForm(subUrl, req, (res) =>
            {
                // With a null callback, the response is received and then dropped.
                if (callback != null)
                    callback(res);
            }));
    }
}
