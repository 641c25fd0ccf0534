/// <summary>
/// Sends a bonus level key request by user id and action type to the key send endpoint, using a
/// ReqPacketGiftGet with send type "key", and reports the result to the callback.
/// </summary>
public class NetRequestBonusLevelKeyRequest : NetRequestBase
{
  private const string subUrl = "m_json_key_send.php";


  public static void Request(string _s_uid, string _action_type, int inviteCount, WebCommand<ResPacketBonusLevelKeyRequest>.NetReqCompleteHandler callback)
  {
    ReqPacketGiftGet cs_req = new ReqPacketGiftGet();
    cs_req.s_uid = _s_uid;
    cs_req.action_type = _action_type;
    cs_req.send_type = "key";

    var msg = WebCommand<ResPacketBonusLevelKeyRequest>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

    NetworkManager.Instance.StartNetwork(msg);
  }
}
