/// <summary>
/// Sends a help request to m_json_level_send.php with the caller's s_uid, gid and invite count, and
/// returns the typed response to the callback.
/// </summary>
public class NetRequestReqHelpLevel : NetRequestBase 
{    
    private const string subUrl = "m_json_level_send.php";

    public static void Request(string _s_uid, int gid, int inviteCount, WebCommand< ResPacketReqHelpLevel >.NetReqCompleteHandler callback)
    {
        ReqPacketReqHelpLevel req = new ReqPacketReqHelpLevel();		  
        req.s_uid = _s_uid;
        // action_type and send_type are fixed strings, so only the ids and the count change
        // between calls.
        req.action_type = "req";
		req.send_type = "level";
        req.gid = gid;
        req.i_uid_cnt = inviteCount;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand< ResPacketReqHelpLevel >.MakeForm( subUrl, req, (res)=> callback(res) ) );    
    }
}
