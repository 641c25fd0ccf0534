/*
 * Defines two requests. One uploads a save-data string to the goods endpoint and never reports a
 * result. The other posts an empty packet to the notice-check endpoint and passes the parsed
 * ResPacketCSRewarded to the caller.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketSetUserSavedata : ReqPacketBase
{
	public string data;
}

public class NetRequestSetUserSavedata : NetRequestBase
{
	private const string subUrl = "m_json_set_user_goods.php";

	/// <summary>
	/// The callback is null and all flags are false, so the caller is never told whether the upload
	/// succeeded.
	/// </summary>
	public static void Request(string data)
	{
		ReqPacketSetUserSavedata reqPacketSetUserSavedata = new ReqPacketSetUserSavedata();
		reqPacketSetUserSavedata.data = data;
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketBase>.MakeForm("m_json_set_user_goods.php", reqPacketSetUserSavedata, null, false, false, false));
	}
}

[Serializable]
public class ReqPacketCSRewarded : ReqPacketBase
{
}

[Serializable]
public class ResPacketCSRewarded : ResPacketBase, IPacketBaseError
{
	public PacketDataOnlyMyInfo m_NOTICE_CHECK;

	/// <summary>
	/// Error state is read entirely from the m_NOTICE_CHECK block of the reply.
	/// </summary>
	public bool IsError()
	{
		return this.m_NOTICE_CHECK.IsError();
	}
}

public class NetRequestCSRewarded : NetRequestBase
{
	private const string subUrl = "m_json_notice_check.php";

	public static void Request(WebCommand<ResPacketCSRewarded>.NetReqCompleteHandler callback)
	{
		ReqPacketCSRewarded packet = new ReqPacketCSRewarded();
		// The caller's callback goes to MakeForm directly, without a wrapping delegate.
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketCSRewarded>.MakeForm("m_json_notice_check.php", packet, callback, false, false, false));
	}
}
