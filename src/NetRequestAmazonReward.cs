/*
 * Packets and a static sender for claiming a mission reward. Request puts the moment id into a
 * request packet, posts it to the reward endpoint through NetworkManager, and hands the reply to
 * the caller's callback.
 */
using UnityEngine;
using System;

[Serializable]
public class ReqPacketAmazonReward : ReqPacketBase
{
    public string moment_id;

    public ReqPacketAmazonReward() : base()
    {
    }
}

[Serializable]
public class ResPacketAmazonReward : ResPacketBase, IPacketBaseError
{
    public PacketDataAmazonReward m_AMAZON_EVENT_REWARD;
    /// <summary>에러 확인.</summary>
    public bool IsError()
    {
        // The error check is taken from the reward payload.
        return m_AMAZON_EVENT_REWARD.IsError();
    }
}


public class NetRequestAmazonReward : NetRequestBase
{
	private const string subUrl = "m_json_amazon_event_reward.php";
	public static void Request(string momentID, WebCommand<ResPacketAmazonReward>.NetReqCompleteHandler callback)
	{
		ReqPacketAmazonReward req = new ReqPacketAmazonReward();
        req.moment_id = momentID;
        MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketAmazonReward>.MakeForm(subUrl, req, (ResPacketAmazonReward res) =>
        {
           // 콜백 함수를 한번 감싼 이유는, 이후 전처리 작업들을 처리하기 위함.
            callback(res);
        }));
	}
}
