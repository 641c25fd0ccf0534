/*
 * Requests a spin for the black friday event, sending whether it is free as a string flag, and
 * forwards the parsed ResPacketEventSpin.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketEventSpin : ReqPacketBase
{
	public string free_yn;
}

[Serializable]
public class ResPacketEventSpin : ResPacketBase
{
	public PacketDataEventSpin m_EVENT_SPIN;

	public bool IsError()
	{
		// Error state comes from the m_EVENT_SPIN block.
		return this.m_EVENT_SPIN.IsError();
	}
}

public class NetRequestEventSpin : NetRequestBase
{
	private const string subUrl = "/event/black_friday/m_json_event_spin.php";

	public static void Request(string free_yn, WebCommand<ResPacketEventSpin>.NetReqCompleteHandler callback)
	{
		ReqPacketEventSpin reqPacketEventSpin = new ReqPacketEventSpin();
		// The caller's string is sent unchanged.
		reqPacketEventSpin.free_yn = free_yn;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/event/black_friday/m_json_event_spin.php";
		ReqPacketEventSpin packet = reqPacketEventSpin;
		instance.StartNetwork(WebCommand<ResPacketEventSpin>.MakeForm(subUrl, packet, new WebCommand<ResPacketEventSpin>.NetReqCompleteHandler(delegate(ResPacketEventSpin res)
		{
			callback(res);
		}), false, false, false));
	}
}
