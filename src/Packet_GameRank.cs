/*
 * Fetches a level's ranking. It sends the level id with a friends list taken from
 * PlayerDataManager and allows only one request at a time.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketGameRank : ReqPacketBase
{
	public string app_users;

	public int gid;
}

[Serializable]
public class ResPacketGameRank : ResPacketBase
{
	public PacketDataRank m_GAME_RANK;
}

public class NetRequestGameRank : NetRequestBase
{
	private const string subUrl = "m_json_game_rank.php";

	/// <summary>
	/// True while a rank request is waiting for its callback.
	/// </summary>
	private static bool isConnecting;

	public static void Request(int gid, WebCommand<ResPacketGameRank>.NetReqCompleteHandler callback)
	{
		if (NetRequestGameRank.isConnecting)
		{
			// A call made while a request is waiting returns quietly, and its callback is never
			// invoked.
			return;
		}
		ReqPacketGameRank reqPacketGameRank = new ReqPacketGameRank();
		reqPacketGameRank.gid = gid;
		reqPacketGameRank.app_users = MonoSingleton<PlayerDataManager>.Instance.GetLovelyAndFbFriendsListForServer();
		NetRequestGameRank.isConnecting = true;
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketGameRank>.MakeForm("m_json_game_rank.php", reqPacketGameRank, delegate(ResPacketGameRank res)
		{
			// The flag is cleared before the callback runs, so the callback can start a new rank
			// request. This is the only request here that passes true as the third flag.
			NetRequestGameRank.isConnecting = false;
			callback(res);
		}, false, false, true));
	}
}
