/*
 * Runs the deco gacha for the christmas event. The regacha flag and tid are packed into a request,
 * posted to the event path, and the reply goes to the callback.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketEventDecoGacha : ReqPacketBase
{
	/// <summary>
	/// Holds a string flag taken directly from the caller; this code does not check its value.
	/// </summary>
	public string regacha_yn;

	public int tid;
}

[Serializable]
public class ResPacketEventDecoGacha : ResPacketBase
{
	public PacketDataEventDecoGacha m_EVENT_DECO_GACHA;

	/// <summary>
	/// Error state is read from the m_EVENT_DECO_GACHA block.
	/// </summary>
	public bool IsError()
	{
		return this.m_EVENT_DECO_GACHA.IsError();
	}
}

public class NetRequestEventDecoGacha : NetRequestBase
{
	private const string subUrl = "/event/christmas/m_json_event_deco_gacha.php";

	public static void Request(string regacha_yn, int tid, WebCommand<ResPacketEventDecoGacha>.NetReqCompleteHandler callback)
	{
		ReqPacketEventDecoGacha reqPacketEventDecoGacha = new ReqPacketEventDecoGacha();
		reqPacketEventDecoGacha.regacha_yn = regacha_yn;
		reqPacketEventDecoGacha.tid = tid;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/event/christmas/m_json_event_deco_gacha.php";
		ReqPacketEventDecoGacha packet = reqPacketEventDecoGacha;
		instance.StartNetwork(WebCommand<ResPacketEventDecoGacha>.MakeForm(subUrl, packet, new WebCommand<ResPacketEventDecoGacha>.NetReqCompleteHandler(delegate(ResPacketEventDecoGacha res)
		{
			callback(res);
		}), false, false, false));
	}
}
