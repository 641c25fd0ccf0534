/// <summary>Takes today's subscription reward.</summary>
public class NetRequestGetSubscriptionReward : NetRequestBase
{
    private const string subUrl = "m_json_subscription_reward.php";

    /// <summary>
    /// Sends a bare base packet; the lambda hands the parsed response to callback, so a null
    /// callback throws only when the lambda runs.
    /// </summary>
    public static void Request(WebCommand<ResPacketGetSubscriptionReward>.NetReqCompleteHandler callback)
    {
        ReqPacketBase req = new ReqPacketBase();

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketGetSubscriptionReward>.MakeForm(subUrl, req, (res) => callback(res)));
    }
}
