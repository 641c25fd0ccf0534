/// <summary>
/// Reports the Valentine event tutorial as complete with an empty request packet and forwards the
/// ResPackettValentineTutorialComplete response to the callback.
/// </summary>
public class NetRequestValentineTutorialComplete : NetRequestBase
{
    /// <summary>
    /// This endpoint shares the event/valentine folder with the event spin endpoint.
    /// </summary>
    private const string subUrl = "/event/valentine/m_json_event_tutorial.php";

    public static void Request(WebCommand< ResPackettValentineTutorialComplete >.NetReqCompleteHandler callback)
    {
        ReqPackettValentineTutorialComplete req = new ReqPackettValentineTutorialComplete();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPackettValentineTutorialComplete>.MakeForm(
                subUrl,
                req,
                (res) => callback(res)
            )
        );
    }
}
