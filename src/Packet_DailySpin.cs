/*
 * Claims the daily spin reward by posting a bare ReqPacketBase to the spin endpoint and forwarding
 * the parsed ResPacketDailySpinRewardClaim.
 */
using System;
using UnityEngine;

[Serializable]
public class ResPacketDailySpinRewardClaim : ResPacketBase
{
	public PacketDataDailySpinReward m_DAILY_SPIN;

	public bool IsError()
	{
		// Error state comes only from the m_DAILY_SPIN block.
		return this.m_DAILY_SPIN.IsError();
	}
}

public class NetRequestDailySpinRewardClaim : NetRequestBase
{
	private const string subUrl = "m_json_daily_spin.php";

	public static void Request(WebCommand<ResPacketDailySpinRewardClaim>.NetReqCompleteHandler callback)
	{
		ReqPacketBase reqPacketBase = new ReqPacketBase();
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketDailySpinRewardClaim>.MakeForm("m_json_daily_spin.php", reqPacketBase, new WebCommand<ResPacketDailySpinRewardClaim>.NetReqCompleteHandler(delegate(ResPacketDailySpinRewardClaim res)
		{
			callback(res);
		}), false, false, false));
	}
}
