/*
 * Starts and ends daily bonus levels. The start request sends the level id, clears the
 * offline-start flag on NetworkManager and forwards the reply. The end request sends a
 * caller-built ReqPacketGameEnd and ignores any reply.
 */
using System;
using UnityEngine;

[Serializable]
public class ResPacketDailyBonusLevelStart : ResPacketBase, IPacketBaseError
{
	public PacketDataGameStart m_GAME_DAILY_BONUS_START;

	public bool IsError()
	{
		// A reply with no m_GAME_DAILY_BONUS_START block counts as an error instead of causing a
		// null access.
		return this.m_GAME_DAILY_BONUS_START == null || this.m_GAME_DAILY_BONUS_START.IsError();
	}
}

[Serializable]
public class ResPacketDailyBonusLevelEnd : ResPacketBase
{
	public PacketDataGameEnd m_GAME_DAILY_BONUS_END;
}

public class NetRequestDailyBonusLevelStart : NetRequestBase
{
	private const string subUrl = "m_json_game_daily_bonus_start.php";

	public static void Request(int gid, WebCommand<ResPacketDailyBonusLevelStart>.NetReqCompleteHandler callback)
	{
		ReqPacketGameStart reqPacketGameStart = new ReqPacketGameStart();
		reqPacketGameStart.gid = gid;
		// Cleared before sending, so later game-end handling treats this level as an online start.
		MonoSingleton<NetworkManager>.Instance.IsOfflineGameStart = false;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "m_json_game_daily_bonus_start.php";
		ReqPacketGameStart packet = reqPacketGameStart;
		WebCommandBase web = WebCommand<ResPacketDailyBonusLevelStart>.MakeForm(subUrl, packet, new WebCommand<ResPacketDailyBonusLevelStart>.NetReqCompleteHandler(delegate(ResPacketDailyBonusLevelStart res)
		{
			callback(res);
		}), false, true, false);
		instance.StartNetwork(web);
	}
}

public class NetRequestDailyBonusLevelEnd : NetRequestBase
{
	private const string subUrl = "m_json_game_daily_bonus_end.php";

	/// <summary>
	/// Sends with a null callback, so nothing is reported back; reply parsing uses
	/// ResPacketDailyBonusLevelEnd.
	/// </summary>
	public static void Request(ReqPacketGameEnd req)
	{
		WebCommandBase web = WebCommand<ResPacketDailyBonusLevelEnd>.MakeForm("m_json_game_daily_bonus_end.php", req, null, false, false, false);
		MonoSingleton<NetworkManager>.Instance.StartNetwork(web);
	}
}
