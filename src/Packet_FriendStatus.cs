/*
 * Queries or changes a friend's status. It sends a type code and the friend's uid to the meta
 * friend status endpoint and forwards the reply.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketFriendStatus : ReqPacketBase
{
	public int type;

	public string friend_uid;
}

[Serializable]
public class ResPacketFriendStatus : ResPacketBase
{
	/// <summary>
	/// This response type has no IsError method, so callers inspect m_META_FRIEND_STATUS
	/// themselves.
	/// </summary>
	public PacketDataFriendStatus m_META_FRIEND_STATUS;
}

public class NetRequestFriendStatus : NetRequestBase
{
	private const string subUrl = "/meta/friend/m_json_friend_status.php";

	public static void Request(int type, string friend_uid, WebCommand<ResPacketFriendStatus>.NetReqCompleteHandler callback)
	{
		ReqPacketFriendStatus reqPacketFriendStatus = new ReqPacketFriendStatus();
		// Both values are copied unchanged from the arguments.
		reqPacketFriendStatus.type = type;
		reqPacketFriendStatus.friend_uid = friend_uid;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/meta/friend/m_json_friend_status.php";
		ReqPacketFriendStatus packet = reqPacketFriendStatus;
		instance.StartNetwork(WebCommand<ResPacketFriendStatus>.MakeForm(subUrl, packet, new WebCommand<ResPacketFriendStatus>.NetReqCompleteHandler(delegate(ResPacketFriendStatus res)
		{
			callback(res);
		}), false, false, false));
	}
}
