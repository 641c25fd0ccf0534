/*
 * Posts a bare ReqPacketBase to the login endpoint and forwards the parsed ResPacketFacebookLogin
 * to the caller.
 */
using System;
using UnityEngine;

[Serializable]
public class ResPacketFacebookLogin : ResPacketBase, IPacketBaseError
{
	public PacketDataFacebookLogin m_FB_LOGIN;

	public bool IsError()
	{
		// Error state comes from the m_FB_LOGIN block.
		return this.m_FB_LOGIN.IsError();
	}
}

public class NetRequestFacebookLogin : NetRequestBase
{
	private const string subUrl = "m_json_fb_login.php";

	public static void Request(WebCommand<ResPacketFacebookLogin>.NetReqCompleteHandler callback)
	{
		ReqPacketBase reqPacketBase = new ReqPacketBase();
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketFacebookLogin>.MakeForm("m_json_fb_login.php", reqPacketBase, new WebCommand<ResPacketFacebookLogin>.NetReqCompleteHandler(delegate(ResPacketFacebookLogin res)
		{
			callback(res);
		}), false, false, false));
	}
}
