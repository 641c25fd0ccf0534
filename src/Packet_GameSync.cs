/*
 * Sends game-sync data as a caller-built packet to the sync endpoint and forwards the reply if a
 * callback was given.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketGameSync : ReqPacketBase
{
	public string game_data;
}

[Serializable]
public class ResPacketGameSync : ResPacketBase, IPacketBaseError
{
	public PacketDataBase m_GAME_ON_SYNC;

	public bool IsError()
	{
		// Error state comes from the m_GAME_ON_SYNC block.
		return this.m_GAME_ON_SYNC.IsError();
	}
}

public class NetRequestGameSync : NetRequestBase
{
	private const string subUrl = "m_json_game_sync.php";

	public static void Request(ReqPacketGameSync req, WebCommand<ResPacketGameSync>.NetReqCompleteHandler callback)
	{
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketGameSync>.MakeForm("m_json_game_sync.php", req, delegate(ResPacketGameSync res)
		{
			// A null callback is allowed; the reply is then dropped.
			if (callback != null)
			{
				callback(res);
			}
		}, false, false, false));
	}
}
