/*
 * Posts an open score to the christmas event gift box endpoint and forwards the parsed
 * ResPacketEventGiftBox to the caller.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketEventGiftBox : ReqPacketBase
{
	public int open_score;
}

[Serializable]
public class ResPacketEventGiftBox : ResPacketBase
{
	public PacketDataEventGiftBox m_EVENT_GIFT_BOX;

	public bool IsError()
	{
		// Error state comes from the m_EVENT_GIFT_BOX block.
		return this.m_EVENT_GIFT_BOX.IsError();
	}
}

public class NetRequestEventGiftBox : NetRequestBase
{
	private const string subUrl = "/event/christmas/m_json_event_gift_box.php";

	public static void Request(int open_score, WebCommand<ResPacketEventGiftBox>.NetReqCompleteHandler callback)
	{
		ReqPacketEventGiftBox reqPacketEventGiftBox = new ReqPacketEventGiftBox();
		// The score is sent unchanged; range checks, if any, are not done here.
		reqPacketEventGiftBox.open_score = open_score;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/event/christmas/m_json_event_gift_box.php";
		ReqPacketEventGiftBox packet = reqPacketEventGiftBox;
		instance.StartNetwork(WebCommand<ResPacketEventGiftBox>.MakeForm(subUrl, packet, new WebCommand<ResPacketEventGiftBox>.NetReqCompleteHandler(delegate(ResPacketEventGiftBox res)
		{
			callback(res);
		}), false, false, false));
	}
}
