/// <summary>
/// Spins the Christmas event with a chosen multiple, posting to a path under /event/christmas
/// rather than a bare file name, and returns the spin result to the callback.
/// </summary>
public class NetRequestChristmasEventSpin : NetRequestBase
{
  private const string subUrl = "/event/christmas/m_json_event_spin.php";

  public static void Request(int multiple, WebCommand<ResPacketChristmasEventSpin>.NetReqCompleteHandler callback)
  {
    ReqPacketChristmasEventSpin cs_req = new ReqPacketChristmasEventSpin();

    cs_req.multiple = multiple;

    var msg = WebCommand<ResPacketChristmasEventSpin>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

    NetworkManager.Instance.StartNetwork(msg);
  }
}
