/// <summary>
/// Two calls that claim bonus level keys through a ReqPacketGiftGet with send type "key": one uses
/// the sender id and action type it is given, the other posts to the free key endpoint with fixed
/// values "ad" and "rev".
/// </summary>
public class NetRequestBonusLevelKeyGet : NetRequestBase
{
  private const string subUrl = "m_json_key_get.php";

  public static void Request(string _s_uid, string _action_type, WebCommand<ResPacketBonusLevelKeyGet>.NetReqCompleteHandler callback)
  {
    ReqPacketGiftGet cs_req = new ReqPacketGiftGet();
    cs_req.s_uid = _s_uid;
    cs_req.action_type = _action_type;
    cs_req.send_type = "key";

    var msg = WebCommand<ResPacketBonusLevelKeyGet>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

    NetworkManager.Instance.StartNetwork(msg);
  }
}

public class NetRequestBonusLevelKeyFreeGet : NetRequestBase
{
  private const string subUrl = "m_json_freekey_get.php";

  public static void Request(WebCommand<ResPacketBonusLevelKeyGet>.NetReqCompleteHandler callback)
  {
    ReqPacketGiftGet cs_req = new ReqPacketGiftGet();
    // The free variant takes no arguments, so sender and action are hardcoded here.
    cs_req.s_uid = "ad";
    cs_req.action_type = "rev";
    cs_req.send_type = "key";

    var msg = WebCommand<ResPacketBonusLevelKeyGet>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

    NetworkManager.Instance.StartNetwork(msg);
  }
}
