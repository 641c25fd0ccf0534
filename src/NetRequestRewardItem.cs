/*
 * Claims rewards in one call by serializing the whole list to a JSON string with JsonFx and
 * sending it as a single form field. The caller decides whether the command may retry.
 */
using System.Collections.Generic;

using JsonFx.Json;

[System.Serializable]
public class NetRewardItemList
{
    public int gid;
    public int reward_item_idx;
    public int reward_count;
}

[System.Serializable]
public class ReqPacketRewardItem : ReqPacketBase
{
    /// <summary>
    /// Holds the JSON array text rather than a list, so the form carries one string field.
    /// </summary>
    public string reward_list;
}

public class NetRequestRewardItem : NetRequestBase
{
    private const string subUrl = "m_json_reward.php";

    public static void Request(List <NetRewardItemList> listRewardItems, WebCommand<ResPacketRewardItem>.NetReqCompleteHandler callback, bool retry = false)
    {
        ReqPacketRewardItem req = new ReqPacketRewardItem();

        req.reward_list = JsonWriter.Serialize(listRewardItems);

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand< ResPacketRewardItem >.MakeForm(subUrl, req, (res)=> callback(res), false, retry));
    }
}
