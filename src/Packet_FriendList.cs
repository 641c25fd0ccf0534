/*
 * Fetches a friend list. The caller's r_type goes into the request, which is posted to the meta
 * friend endpoint, and the parsed list goes to the callback.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketFriendList : ReqPacketBase
{
	public int r_type;
}

[Serializable]
public class ResPacketFriendList : ResPacketBase, IPacketBaseError
{
	public PacketDataFriendList m_META_FRIEND_LIST;

	public bool IsError()
	{
		// Error state comes from the m_META_FRIEND_LIST block.
		return this.m_META_FRIEND_LIST.IsError();
	}
}

public class NetRequestFriendList : NetRequestBase
{
	private const string subUrl = "/meta/friend/m_json_friend_list.php";

	public static void Request(int r_type, WebCommand<ResPacketFriendList>.NetReqCompleteHandler callback)
	{
		ReqPacketFriendList reqPacketFriendList = new ReqPacketFriendList();
		// r_type is sent as given; this code attaches no meaning to its values.
		reqPacketFriendList.r_type = r_type;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "/meta/friend/m_json_friend_list.php";
		ReqPacketFriendList packet = reqPacketFriendList;
		instance.StartNetwork(WebCommand<ResPacketFriendList>.MakeForm(subUrl, packet, new WebCommand<ResPacketFriendList>.NetReqCompleteHandler(delegate(ResPacketFriendList res)
		{
			callback(res);
		}), false, false, false));
	}
}
