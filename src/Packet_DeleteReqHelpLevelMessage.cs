/*
 * Deletes a help request message tied to a level. The packet is filled with the other user's id,
 * the level id and fixed action and send types, then posted to the level-delete endpoint, and the
 * reply goes to the callback.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketDeleteReqHelpLevelMessage : ReqPacketBase
{
	public string action_type;

	public int gid;

	public string s_uid;

	public string send_type;
}

[Serializable]
public class ResPacketDeleteReqHelpLevelMessage : ResPacketBase, IPacketBaseError
{
	public PacketDataDeleteReqHelpLevelMessage m_LEVEL_DEL;

	/// <summary>
	/// Error state comes from the m_LEVEL_DEL block.
	/// </summary>
	public bool IsError()
	{
		return this.m_LEVEL_DEL.IsError();
	}
}

public class NetRequestDeleteReqHelpLevelMessage : NetRequestBase
{
	private const string subUrl = "m_json_level_del.php";

	public static void Request(string _s_uid, int gid, WebCommand<ResPacketDeleteReqHelpLevelMessage>.NetReqCompleteHandler callback)
	{
		ReqPacketDeleteReqHelpLevelMessage reqPacketDeleteReqHelpLevelMessage = new ReqPacketDeleteReqHelpLevelMessage();
		reqPacketDeleteReqHelpLevelMessage.s_uid = _s_uid;
		// The fixed values "del" and "level" are always sent, whatever the caller passes.
		reqPacketDeleteReqHelpLevelMessage.action_type = "del";
		reqPacketDeleteReqHelpLevelMessage.send_type = "level";
		reqPacketDeleteReqHelpLevelMessage.gid = gid;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "m_json_level_del.php";
		ReqPacketDeleteReqHelpLevelMessage packet = reqPacketDeleteReqHelpLevelMessage;
		instance.StartNetwork(WebCommand<ResPacketDeleteReqHelpLevelMessage>.MakeForm(subUrl, packet, new WebCommand<ResPacketDeleteReqHelpLevelMessage>.NetReqCompleteHandler(delegate(ResPacketDeleteReqHelpLevelMessage res)
		{
			callback(res);
		}), false, false, false));
	}
}
