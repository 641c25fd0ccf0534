/// <summary>
/// Sends a Valentine event spin with the caller's spin type and user tier and returns the typed
/// response to the callback.
/// </summary>
public class NetRequestValentineEventSpin : NetRequestBase
{
    /// <summary>
    /// Unlike most endpoints here, this path begins with a slash and the event folder.
    /// </summary>
    private const string subUrl = "/event/valentine/m_json_event_spin.php";

    public static void Request(int spin_type, int user_tier, WebCommand< ResPacketValentineEventSpin >.NetReqCompleteHandler callback)
    {
        ReqPacketValentineEventSpin req = new ReqPacketValentineEventSpin();
        req.spin_type = spin_type;
        req.user_tier = user_tier;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand< ResPacketValentineEventSpin >.MakeForm(
                subUrl,
                req,
                (res) => callback(res)
            )
        );
    }
}
