/// <summary>
/// Posts the chosen step to m_json_step_spin.php and passes the ResPacketStepSpin response to the
/// callback. The callback must be non-null because it is invoked without a check.
/// </summary>
public class NetRequestStepSpin : NetRequestBase
{
    private const string subUrl = "m_json_step_spin.php";

    public static void Request(int step, WebCommand<ResPacketStepSpin>.NetReqCompleteHandler callback)
    {
        ReqPacketStepSpin req = new ReqPacketStepSpin();

        req.step = step;

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketStepSpin>.MakeForm(
                subUrl,
                req,
                (res) => callback(res)
           )
        );
    }

}
