/*
 * Claims the daily reward by posting a bare ReqPacketBase to the daily reward endpoint and
 * forwarding the parsed reply to the caller.
 */
using System;
using UnityEngine;

[Serializable]
public class ResPacketDailyRewardClaim : ResPacketBase
{
	public PacketDataDailyReward m_DAILY_REWARD;

	/// <summary>
	/// Delegates to the m_DAILY_REWARD block; this class does not declare IPacketBaseError.
	/// </summary>
	public bool IsError()
	{
		return this.m_DAILY_REWARD.IsError();
	}
}

public class NetRequestDailyRewardClaim : NetRequestBase
{
	private const string subUrl = "m_json_daily_reward.php";

	public static void Request(WebCommand<ResPacketDailyRewardClaim>.NetReqCompleteHandler callback)
	{
		ReqPacketBase reqPacketBase = new ReqPacketBase();
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketDailyRewardClaim>.MakeForm("m_json_daily_reward.php", reqPacketBase, new WebCommand<ResPacketDailyRewardClaim>.NetReqCompleteHandler(delegate(ResPacketDailyRewardClaim res)
		{
			callback(res);
		}), false, false, false));
	}
}
