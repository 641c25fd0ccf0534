/// <summary>
/// Asks the server for an ad reward paid in coins, sending the count as text, and hands the typed
/// response to the caller's callback.
/// </summary>
public class NetRequestAdReward : NetRequestBase
{
    private const string subUrl = "m_json_ad_reward.php";

    public static void Request(int rewardCount, WebCommand<ResPacketAdReward>.NetReqCompleteHandler callback)
    {
        ReqPacketAdReward cs_req = new ReqPacketAdReward();
        cs_req.reward_type = "coin";
        // The count is sent as a string, so 3 becomes "3".
        cs_req.reward_quantity = rewardCount.ToString();

        var msg = WebCommand<ResPacketAdReward>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

        NetworkManager.Instance.StartNetwork(msg);
    }
}
