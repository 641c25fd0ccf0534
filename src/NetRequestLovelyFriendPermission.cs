/// <summary>Agrees to, or withdraws from, the lovely-friend feature.</summary>
public class NetRequestLovelyFriendPermission : NetRequestBase
{
    /// <summary>
    /// Unlike the sibling requests, this path starts with a slash and folder names; how it joins
    /// the server url is left to MakeForm.
    /// </summary>
    private const string subUrl = "/meta/friend/m_json_friend_permission.php";

    /// <summary>
    /// isAgree is sent as given in is_agree_friend.
    /// </summary>
    public static void Request(int isAgree, WebCommand<ResPacketLovelyFriendPermission>.NetReqCompleteHandler callback)
    {
        ReqPacketLovelyFriendPermission req = new ReqPacketLovelyFriendPermission();
        req.is_agree_friend = isAgree;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketLovelyFriendPermission>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
