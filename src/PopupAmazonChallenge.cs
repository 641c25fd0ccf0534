/*
 * Challenge popup with three mission rows. Start shows loading and refreshes AmazonMissionManager
 * from the server, then ShowList hides loading and sets each row from the manager's flags. Update
 * redraws the countdown each frame from the manager's end timestamp.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupAmazonChallenge : Popup {

	public Text TextChallengeRemainTimeSec;
	public ItemsAmazonChallengeMission[] items = new ItemsAmazonChallengeMission[3];
	/// <summary>
	/// Seconds left, unlike the manager's field of the same name, which is an end timestamp.
	/// </summary>
	private int remainTime;
	
	public override void Start () {
		MonoSingleton<UIManager>.Instance.ShowLoading();
		MonoSingleton<AmazonMissionManager>.Instance.NetworkAmazonRewardInfo(ShowList);
	}

	private void ShowList()
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		// Rows 1 and 2 lock for new members up to level 30, e.g. a new member at level 30 is
		// locked and at 31 is not; non-members never lock.
		bool lockStatus = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo <= 30 && MonoSingleton<AmazonMissionManager>.Instance.isNewMember == true);
		for(int i = 0; i < items.Length; ++i)
		{
			// Each row is the mission of its place in the list (momentIDs).
			items[i].itemIndex = i;
			// Row 0 shows only for new members and is never locked.
			if(i == 0)
			{
				if(MonoSingleton<AmazonMissionManager>.Instance.isNewMember == true)
				{
					items[i].SetItem(
						false,
						MonoSingleton<AmazonMissionManager>.Instance.isCompleted[i],
						MonoSingleton<AmazonMissionManager>.Instance.isRewarded[i],
						MonoSingleton<AmazonMissionManager>.Instance.isOutOfStock[i]
					);
				}
				else
					items[i].gameObject.SetActive(false);
			}
			else
			{
				items[i].SetItem(
					lockStatus,
					MonoSingleton<AmazonMissionManager>.Instance.isCompleted[i],
					MonoSingleton<AmazonMissionManager>.Instance.isRewarded[i],
					MonoSingleton<AmazonMissionManager>.Instance.isOutOfStock[i]
				);
			}
		}
	}

	void Update()
	{
		remainTime = MonoSingleton<AmazonMissionManager>.Instance.remainTime - Utils.ConvertToTimestamp(DateTime.UtcNow);
		// For example, 90061 seconds shows "1 Days 01:01:01".
		TextChallengeRemainTimeSec.text = string.Format("{0} Days {1:00}:{2:00}:{3:00}", remainTime/60/60/24, remainTime/60/60%24, remainTime/60%60, remainTime%60);
	}


	
}
