/*
 * Claims a gift box reward by posting an empty request and forwarding the parsed
 * ResPacketGachaGetReward.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketGachaGetReward : ReqPacketBase
{
}

[Serializable]
public class ResPacketGachaGetReward : ResPacketBase, IPacketBaseError
{
	public PacketDataGachaReward m_GIFT_BOX;

	public bool IsError()
	{
		// Error state comes from the m_GIFT_BOX block.
		return this.m_GIFT_BOX.IsError();
	}
}

public class NetRequestGachaGetReward : NetRequestBase
{
	private const string subUrl = "m_json_gift_box.php";

	public static void Request(WebCommand<ResPacketGachaGetReward>.NetReqCompleteHandler callback)
	{
		// The request class adds no fields, so only base packet data is sent.
		ReqPacketGachaGetReward reqPacketGachaGetReward = new ReqPacketGachaGetReward();
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketGachaGetReward>.MakeForm("m_json_gift_box.php", reqPacketGachaGetReward, new WebCommand<ResPacketGachaGetReward>.NetReqCompleteHandler(delegate(ResPacketGachaGetReward res)
		{
			callback(res);
		}), false, false, false));
	}
}
