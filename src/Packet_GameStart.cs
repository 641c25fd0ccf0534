/*
 * Starts a level. It sends the level id with the current season event index, clears the
 * offline-start flag and marks the command as a game start.
 */
using System;
using UnityEngine;

[Serializable]
public class ReqPacketGameStart : ReqPacketBase
{
	public int gid;

	public int event_type;
}

[Serializable]
public class ResPacketGameStart : ResPacketBase, IPacketBaseError
{
	public PacketDataGameStart m_GAME_START;

	public bool IsError()
	{
		// A missing m_GAME_START block counts as an error.
		return this.m_GAME_START == null || this.m_GAME_START.IsError();
	}
}

public class NetRequestGameStart : NetRequestBase
{
	private const string subUrl = "m_json_game_start.php";

	public static void Request(int gid, WebCommand<ResPacketGameStart>.NetReqCompleteHandler callback)
	{
		ReqPacketGameStart reqPacketGameStart = new ReqPacketGameStart();
		reqPacketGameStart.gid = gid;
		int eventType = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
		// -1 is mapped to 0 before sending; for example, -1 is sent as event_type 0, and 2 is sent
		// unchanged.
		if (eventType == -1)
		{
			eventType = 0;
		}
		reqPacketGameStart.event_type = eventType;
		// Cleared so the matching game-end request takes the online path.
		MonoSingleton<NetworkManager>.Instance.IsOfflineGameStart = false;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "m_json_game_start.php";
		ReqPacketGameStart packet = reqPacketGameStart;
		WebCommandBase web = WebCommand<ResPacketGameStart>.MakeForm(subUrl, packet, new WebCommand<ResPacketGameStart>.NetReqCompleteHandler(delegate(ResPacketGameStart res)
		{
			callback(res);
		}), false, false, false);
		// Set before the command is handed to StartNetwork.
		web.IsGameStartPacket = true;
		instance.StartNetwork(web);
	}
}
