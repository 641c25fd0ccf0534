/*
 * Exchanges a coupon for the black friday event. The caller's sid is posted to the event endpoint
 * and the parsed reply goes to the callback.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketExchangeCoupon : ReqPacketBase
{
	public int sid;
}

[Serializable]
public class ResPacketExchangeCoupon : ResPacketBase
{
	public PacketDataExchangeCoupon m_EVENT_EXCHANGE_COUPON;

	public bool IsError()
	{
		// Error state comes from the m_EVENT_EXCHANGE_COUPON block.
		return this.m_EVENT_EXCHANGE_COUPON.IsError();
	}
}

public class NetRequestExchangeCoupon : NetRequestBase
{
	private const string subUrl = "/event/black_friday/m_json_exchange_coupon.php";

	public static void Request(int sid, WebCommand<ResPacketExchangeCoupon>.NetReqCompleteHandler callback)
	{
		ReqPacketExchangeCoupon reqPacketExchangeCoupon = new ReqPacketExchangeCoupon();
		// The sid is the only field added to the base packet.
		reqPacketExchangeCoupon.sid = sid;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/event/black_friday/m_json_exchange_coupon.php";
		ReqPacketExchangeCoupon packet = reqPacketExchangeCoupon;
		instance.StartNetwork(WebCommand<ResPacketExchangeCoupon>.MakeForm(subUrl, packet, new WebCommand<ResPacketExchangeCoupon>.NetReqCompleteHandler(delegate(ResPacketExchangeCoupon res)
		{
			callback(res);
		}), false, false, false));
	}
}
