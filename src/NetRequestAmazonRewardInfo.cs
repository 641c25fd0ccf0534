/*
 * Packets and a static sender for fetching challenge event info. The request has no fields of its
 * own, and the reply goes to the given callback, which AmazonMissionManager uses to fill its
 * state.
 */
using UnityEngine;
using System;

[Serializable]
public class ReqPacketAmazonRewardInfo : ReqPacketBase
{
    public ReqPacketAmazonRewardInfo() : base()
    {
    }
}

[Serializable]
public class ResPacketAmazonRewardInfo : ResPacketBase, IPacketBaseError
{
    /// <summary>
    /// The payload holds remain_time, is_new_member, the per-mission reward flags and stock counts
    /// that the manager reads.
    /// </summary>
    public PacketDataAmazonRewardInfo m_AMAZON_EVENT_INFO;
    /// <summary>에러 확인.</summary>
    public bool IsError()
    {
        return m_AMAZON_EVENT_INFO.IsError();
    }
}



public class NetRequestAmazonRewardInfo : NetRequestBase
{
	private const string subUrl = "m_json_amazon_event_info.php";
	public static void Request(WebCommand<ResPacketAmazonRewardInfo>.NetReqCompleteHandler callback)
	{
		ReqPacketAmazonRewardInfo req = new ReqPacketAmazonRewardInfo();
        MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketAmazonRewardInfo>.MakeForm(subUrl, req, (ResPacketAmazonRewardInfo res) =>
        {
           // 콜백 함수를 한번 감싼 이유는, 이후 전처리 작업들을 처리하기 위함.
            callback(res);
        }));
	}


}
