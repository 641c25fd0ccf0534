/*
 * Reward-claim popup. SetPopup stores the mission id and shows the amount after a dollar sign, and
 * OnPressClaim sends the claim. On a good reply the reward is marked received, then the
 * notification URL opens or the fail popup appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAmazonReward : Popup
{
	public Text txtRewardAmount;
	string momentID;

    public void SetPopup(string moment, int rewardAmount)
    {
		this.momentID = moment;
		txtRewardAmount.text = "$" + rewardAmount.ToString();
    }

	public void OnPressClaim()
	{
		MonoSingleton<UIManager>.Instance.ShowLoading();
		NetRequestAmazonReward.Request(momentID, WaitNetworkAmazonReward);
	}

	public void WaitNetworkAmazonReward(ResPacketAmazonReward res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		// The popup closes whatever the reply; a failed reply does nothing more.
		OnEventClose();

		if (res != null && !res.IsError() && res.m_AMAZON_EVENT_REWARD != null)
		{
			MonoSingleton<AmazonMissionManager>.Instance.ReceivedReward(momentID);

			// An empty URL opens the fail popup, though the reward was already marked received.
			if(res.m_AMAZON_EVENT_REWARD.reward_notification_url != string.Empty)
			{
				Application.OpenURL(res.m_AMAZON_EVENT_REWARD.reward_notification_url);	
			}
			else
			{
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAmazonRewardFail);
			}
		}
	}
}
