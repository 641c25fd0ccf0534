/*
 * Starts a one-coin challenge on the server by building the request from the two ids, clearing the
 * manager's offline-start flag, and then queuing the form with NetworkManager.
 */
using UnityEngine;


public class NetRequestOneCoinChallengeStart : NetRequestBase
{
    private const string subUrl = "m_json_game_onecoin_start.php";

    public static void Request(int gid, int oid, WebCommand< ResPacketOneCoinChallengeStart >.NetReqCompleteHandler callback)
    {
        ReqPacketOneCoinChallengeStart req = new ReqPacketOneCoinChallengeStart();
        req.oid = oid;
        req.gid = gid;
        // s_bid is sent empty on every call made from here.
        req.s_bid = string.Empty;

        MonoSingleton<NetworkManager>.Instance.IsOfflineGameStart = false;

        WebCommandBase wc = WebCommand< ResPacketOneCoinChallengeStart >.MakeForm(
            subUrl, req, (res) => { callback(res); }
        );

        MonoSingleton<NetworkManager>.Instance.StartNetwork(wc);
    }
}
