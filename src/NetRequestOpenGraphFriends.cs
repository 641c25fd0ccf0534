/// <summary>
/// Asks m_json_og_friends.php for friends, sends the caller's count in f_count, and forwards the
/// typed ResPacketOpenGraphFriends response to the callback unchanged.
/// </summary>
public class NetRequestOpenGraphFriends : NetRequestBase 
{
    private const string subUrl = "m_json_og_friends.php";
	
	public static void Request(int _f_count, WebCommand< ResPacketOpenGraphFriends >.NetReqCompleteHandler callback)
	{
		ReqPacketOpenGraphFriends req = new ReqPacketOpenGraphFriends();	
        req.f_count = _f_count;

		MonoSingleton<NetworkManager>.Instance.StartNetwork( 
			WebCommand< ResPacketOpenGraphFriends >.MakeForm( subUrl, req, ( res ) => callback( res ) ) );	
	}
}
