/// <summary>
/// Spins the seasonal event, sending event type, user tier and spin type as integers to the
/// endpoint under /event/seasonal, and forwards the typed response to the callback.
/// </summary>
public class NetRequestCommonSeasonEventSpin : NetRequestBase
{
  private const string subUrl = "/event/seasonal/m_json_event_spin.php";

  public static void Request(int spin_type, int event_type, int user_tier, WebCommand<ResPacketCommonSeasonEventSpin>.NetReqCompleteHandler callback)
  {
    ReqPacketCommonSeasonEventSpin cs_req = new ReqPacketCommonSeasonEventSpin();

    cs_req.event_type = event_type;
    cs_req.user_tier = user_tier;
    cs_req.spin_type = spin_type;

    var msg = WebCommand<ResPacketCommonSeasonEventSpin>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

    NetworkManager.Instance.StartNetwork(msg);
  }
}
