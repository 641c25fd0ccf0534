/*
 * One mission row in the challenge popup. SetItem picks the visible parts from the lock,
 * completed, rewarded and stock flags. Both buttons first close the parent popup; Get then opens
 * the claim popup for this row's mission id, and Try Now sends the player to that mission's
 * content by itemIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsAmazonChallengeMission : MonoBehaviour {
	public PopupAmazonChallenge parentPopup;
	/// <summary>
	/// The index into momentIDs; it also picks the progress text and the Try Now route.
	/// </summary>
	public int itemIndex;
	public GameObject ObjLock; 
	public GameObject ObjTryNow;
	public GameObject ObjCompleteBG;
	public GameObject ObjGet;
	public GameObject ObjCompleted;
	public Text txtProgress;
	public int itemRewardAmount;

	public GameObject ObjOutOfStock;


	public void SetItem (bool isLock, bool isCompleted, bool isRewarded, bool outOfStock) {
		ObjLock.SetActive(isLock);

		// Not completed shows Try Now, completed but not rewarded shows Get, and rewarded shows
		// Completed.
		ObjTryNow.SetActive(!isCompleted);
		ObjCompleteBG.SetActive(isCompleted && !isRewarded);
		ObjGet.SetActive(isCompleted && !isRewarded);
		ObjCompleted.SetActive(isRewarded);
		
		// Row 0 shows levels cleared, capped at 30, e.g. CurrentLevelNo 12 gives "11/30" and 45
		// gives "30/30".
		if(itemIndex == 0)
			txtProgress.text = Mathf.Min(30, MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo-1) + "/30";
		else
			txtProgress.text = (isCompleted)? "1 / 1" : "0 / 1";

		// Out of stock hides Try Now and Get unless the reward was already taken.
		if(!isRewarded && outOfStock)
		{
			ObjOutOfStock.SetActive(true);
			ObjTryNow.SetActive(false);
			ObjGet.SetActive(false);
		}
		else
		{
			ObjOutOfStock.SetActive(false);	
		}

	}

	public void OnPressButtonGetReward()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		parentPopup.OnEventClose();

		PopupAmazonReward popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAmazonReward) as PopupAmazonReward;
		popup.SetPopup(MonoSingleton<AmazonMissionManager>.Instance.momentIDs[itemIndex], itemRewardAmount);
	}

	public void OnPressButtonTryNow()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		parentPopup.OnEventClose();

		switch(itemIndex)
		{
		case 0:
			MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
			break;
		case 1:
			// The start popup opens only once the level has been reached and the last bonus play
			// was on a different day.
			if(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.DailyBonusLevelStartLevel &&
				AppEventCommonParameters.IsDifferentDay(MonoSingleton<PlayerDataManager>.Instance.GetLastPlayedDailyBonusLevelDate()))
			{
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupDailyBonusLevelStart);
			}
			else
			{
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupDailyBonusLevelSeeYouAgain);
			}
			break;
		case 2:
			// Once EnterDungeon is true, the scene loads directly instead of the entrance popup
			// opening.
			if(MonoSingleton<ContentsEventManager>.Instance.EnterDungeon == false)
			{
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeEntrance);
			}
			else
			{
				MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.OneCoinChallenge);
			}
			break;

		}
	}
}
