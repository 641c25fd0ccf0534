/*
 * Reports a gift box result. The coins won and coins spent are sent to the result endpoint and the
 * parsed reply is forwarded.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketGachaResult : ReqPacketBase
{
	public int reward_coin;

	public int used_coin;
}

[Serializable]
public class ResPacketGachaResult : ResPacketBase, IPacketBaseError
{
	public PacketDataGachaResult m_GIFT_BOX_RESULT;

	public bool IsError()
	{
		// Error state comes from the m_GIFT_BOX_RESULT block.
		return this.m_GIFT_BOX_RESULT.IsError();
	}
}

public class NetRequestGachaResult : NetRequestBase
{
	private const string subUrl = "m_json_gift_box_result.php";

	public static void Request(int rewardCoin, int usedCoin, WebCommand<ResPacketGachaResult>.NetReqCompleteHandler callback)
	{
		ReqPacketGachaResult reqPacketGachaResult = new ReqPacketGachaResult();
		// Note the argument order: rewardCoin comes first, then usedCoin, matching the fields set
		// here.
		reqPacketGachaResult.reward_coin = rewardCoin;
		reqPacketGachaResult.used_coin = usedCoin;
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketGachaResult>.MakeForm("m_json_gift_box_result.php", reqPacketGachaResult, new WebCommand<ResPacketGachaResult>.NetReqCompleteHandler(delegate(ResPacketGachaResult res)
		{
			callback(res);
		}), false, false, false));
	}
}
