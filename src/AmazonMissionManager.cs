/*
 * Tracks three challenge missions, each indexed by its place in momentIDs. NetworkAmazonRewardInfo
 * must run first: its reply sets the challenge end time, the new-member flag, and the rewarded and
 * out-of-stock flags. The completion flags are read from ObscuredPrefs at the same time, and
 * SetMissionComplete writes them back. The caller's callback runs after the reply is parsed, even
 * when the reply failed, so in that case the state from before the call stays in place.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AmazonMissionManager : MonoSingleton<AmazonMissionManager>
{
	/// <summary>
	/// The order here is the shared index used by isCompleted, isRewarded, isOutOfStock and by the
	/// row index of each popup row.
	/// </summary>
	public readonly string[] momentIDs = new string[]{"newplayer", "dailybonuslevel", "candyhouse"};
	public int remainTime;
	public bool isNewMember;
	public bool[] isCompleted = new bool[3];
	public bool[] isRewarded = new bool[3];
	public bool[] isOutOfStock = new bool[3];
	private bool isChallenging;

	public bool onChallengePopupInLobby;

	private Action onCompleted;

	public void NetworkAmazonRewardInfo(Action _onCompleted)
	{
		NetRequestAmazonRewardInfo.Request(WaitNetworkAmazonRewardInfo);
		onCompleted = _onCompleted;
	}

	public void WaitNetworkAmazonRewardInfo(ResPacketAmazonRewardInfo res)
	{
		if (res != null && !res.IsError() && res.m_AMAZON_EVENT_INFO != null)
		{
			// Holds an absolute end timestamp, not a count of seconds left, e.g. now 1000 plus
			// remain_time 3600 gives 4600.
			remainTime = Utils.ConvertToTimestamp(DateTime.UtcNow) + res.m_AMAZON_EVENT_INFO.remain_time;
			isNewMember = (res.m_AMAZON_EVENT_INFO.is_new_member == 1)? true : false;
			isRewarded[2] = (res.m_AMAZON_EVENT_INFO.is_reward_candyhouse == 1)? true : false;
			isRewarded[1] = (res.m_AMAZON_EVENT_INFO.is_reward_dailybonuslevel == 1)? true : false;
			isRewarded[0] = (res.m_AMAZON_EVENT_INFO.is_reward_newplayer == 1)? true : false;
			isOutOfStock[0] = (res.m_AMAZON_EVENT_INFO.newplayer_count == 0)? true : false;
			isOutOfStock[1] = (res.m_AMAZON_EVENT_INFO.dailybonuslevel_count == 0)? true : false;
			isOutOfStock[2] = (res.m_AMAZON_EVENT_INFO.candyhouse_count == 0)? true : false;

			// Completion is stored as a comma list; with nothing saved, the three "0" entries fail
			// to parse and all read as false.
			string s = ObscuredPrefs.GetString(LocalDataString.GetString(StringIndex.AmazonMissionComplete), "0,0,0");
			string[] sa = s.Split(',');
			bool[] ba = new bool[sa.Length];
			for (int i = 0; i < sa.Length; ++i)
			{
				// A failed parse leaves the entry false, so only text such as "True" counts as
				// complete.
				bool.TryParse(sa[i], out ba[i]);
			}
			// The array takes the length of the stored list, not a fixed three.
			isCompleted = ba;
		}

		if(onCompleted != null)
			onCompleted();
	}

	public bool IsChallenging()
	{
		if(remainTime - Utils.ConvertToTimestamp(DateTime.UtcNow) <= 0)
		{
			return false;
		}	

		return true;
	}

	public void SetMissionComplete(MomentType type)
	{
		isCompleted[(int)type] = true;

		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		for(int i = 0; i < isCompleted.Length; ++i)
		{
			// Appending a bool writes "True" or "False", which bool.TryParse reads back on the
			// next load.
			sb.Append(isCompleted[i]);
			if(i < isCompleted.Length-1) sb.Append(",");
		}

		ObscuredPrefs.SetString(LocalDataString.GetString(StringIndex.AmazonMissionComplete), sb.ToString() );
		// Nothing in this class clears this flag.
		onChallengePopupInLobby = true;
	}

	public void ReceivedReward(string momentID)
	{
		// An id not found in momentIDs changes nothing.
		for(int i = 0; i < momentIDs.Length; ++i)
		{
			if(momentIDs[i] == momentID)
			{
				isRewarded[i] = true;
			}
		}
	}

	public bool IsReceivedAllOfReward()
	{
		bool reward = true;
		for(int i=0; i<isRewarded.Length; ++i)
		{
			// The newplayer reward only counts for new members, e.g. a non-member with isRewarded
			// {false, true, true} gets true.
			if(i == 0 && !isNewMember)
				continue;
			
			if(!isRewarded[i])
				reward = false;
		}

		return reward;
	}
}
