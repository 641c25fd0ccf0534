/*
 * Opens an event gift box. It sends the open score with a tutorial flag to the christmas event
 * endpoint and forwards the parsed reply.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketEventOpenGiftBox : ReqPacketBase
{
	public int open_score;

	/// <summary>
	/// A string flag passed through from the caller unchanged.
	/// </summary>
	public string tutorial_yn;
}

[Serializable]
public class ResPacketEventOpenGiftBox : ResPacketBase
{
	public PacketDataEventOpenGiftBox m_EVENT_OPEN_GIFT_BOX;

	public bool IsError()
	{
		// Error state comes from the m_EVENT_OPEN_GIFT_BOX block.
		return this.m_EVENT_OPEN_GIFT_BOX.IsError();
	}
}

public class NetRequestEventOpenGiftBox : NetRequestBase
{
	private const string subUrl = "/event/christmas/m_json_event_open_gift_box.php";

	public static void Request(int open_score, string tutorial_yn, WebCommand<ResPacketEventOpenGiftBox>.NetReqCompleteHandler callback)
	{
		ReqPacketEventOpenGiftBox reqPacketEventOpenGiftBox = new ReqPacketEventOpenGiftBox();
		reqPacketEventOpenGiftBox.open_score = open_score;
		reqPacketEventOpenGiftBox.tutorial_yn = tutorial_yn;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/event/christmas/m_json_event_open_gift_box.php";
		ReqPacketEventOpenGiftBox packet = reqPacketEventOpenGiftBox;
		instance.StartNetwork(WebCommand<ResPacketEventOpenGiftBox>.MakeForm(subUrl, packet, new WebCommand<ResPacketEventOpenGiftBox>.NetReqCompleteHandler(delegate(ResPacketEventOpenGiftBox res)
		{
			callback(res);
		}), false, false, false));
	}
}
