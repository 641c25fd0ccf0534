/// <summary>
/// Sends a tree candy open request for one id to m_json_tree_candy_open.php and hands the typed
/// response to the callback. The callback is called without a null check.
/// </summary>
public class NetRequestTreeCandyOpen : NetRequestBase
{
    private const string subUrl = "m_json_tree_candy_open.php";

    public static void Request(int id, WebCommand< ResPacketTreeCandyOpen >.NetReqCompleteHandler callback)
    {
        ReqPacketTreeCandyOpen req = new ReqPacketTreeCandyOpen();
        req.id = id;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand< ResPacketTreeCandyOpen >.MakeForm(
                subUrl, 
                req,
                (res) => callback(res)
            )
        );
    }
}
