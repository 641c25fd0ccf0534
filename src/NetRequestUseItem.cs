/// <summary>
/// Sends an item-use packet built by the caller, marks the command with IsGameUseItemPacket before
/// queuing it, and tolerates a null callback.
/// </summary>
public class NetRequestUseItem : NetRequestBase
{
    private const string subUrl = "m_json_use_item.php";

    public static void Request(ReqPacketUseItem req, WebCommand<ResPacketUseItem>.NetReqCompleteHandler callback)
    {
        WebCommandBase wc = WebCommand<ResPacketUseItem>.MakeForm(
            subUrl, req, (res) => { if (callback != null) callback(res); }, false, false, true);
        // The flag is set before StartNetwork, so the command already carries it when it is
        // queued.
        wc.IsGameUseItemPacket = true;
        MonoSingleton<NetworkManager>.Instance.StartNetwork(wc);
    }
}
