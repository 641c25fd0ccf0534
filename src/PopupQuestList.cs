/*
 * Quest list popup. The ShowData coroutine rebuilds one row per entry in QuestManager's
 * m_QuestUserData, using the base item as row 0 and cloning it for the others. Update runs each
 * frame: it switches the all-clear area between gauge, completed and claim states, and the reset
 * button between enabled and a countdown. Reset goes through a confirm popup whose callback,
 * ProcessResetQuest, resets the quests and reruns ShowData with the entrance effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupQuestList : Popup
{
	public GameObject ObjBaseQuestListItem;

	public Slider SliderTotalQuestProgress;

	public Image ImageQuestAllClearRewardIcon;

	public Text TextQuestAllClearRewardCount;

	public GameObject ObjAllClearGet;

	public GameObject ObjGaugeBar;

	public GameObject ObjCompleted;

	public Button ButtonReset;

	public GameObject ObjTextReset;

	public Text TextResetCoolTime;

	public Text TextQuestAllClearCount;

	private List<GameObject> listObjs = new List<GameObject>();

	public override void Start()
	{
		base.Start();
		StartCoroutine(ShowData());
	}

	private IEnumerator ShowData(bool showEffect = false)
	{
		// Rows from an earlier run are destroyed here, but the base item is skipped so the
		// template survives to be reused and cloned again.
		foreach (GameObject listObj in listObjs)
		{
			if (listObj != ObjBaseQuestListItem)
			{
				UnityEngine.Object.Destroy(listObj);
			}
		}
		listObjs.Clear();
		ImageQuestAllClearRewardIcon.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.QuestAllCelarRewardItemIndex, true);
		TextQuestAllClearRewardCount.text = "x" + MonoSingleton<ServerDataTable>.Instance.QuestAllClearRewardCount;
		SliderTotalQuestProgress.value = 0f;
		// The slider is set to zero first so that every ShowData replays the fill: 0.8s with
		// OutCubic after a 0.4s delay.
		SliderTotalQuestProgress.DOValue(MonoSingleton<QuestManager>.Instance.GetTotalProgressSliderValue(), 0.8f).SetEase(Ease.OutCubic).SetDelay(0.4f);
		int clearedCount = 0;
		for (int j = 0; j < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; j++)
		{
			if (MonoSingleton<QuestManager>.Instance.m_QuestUserData[j].IsComplete())
			{
				clearedCount++;
			}
		}
		TextQuestAllClearCount.text = string.Format("{0}/{1}", clearedCount, MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count);
		float baseItemPosX = ObjBaseQuestListItem.transform.localPosition.x;
		listObjs.Add(ObjBaseQuestListItem);
		// This creates count minus one clones; with 5 quests, that is the base plus 4 clones.
		for (int i = 1; i < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; i++)
		{
			listObjs.Add(UnityEngine.Object.Instantiate(ObjBaseQuestListItem));
		}
		int k = 0;
		while (k < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count)
		{
			GameObject obj = listObjs[k];
			if (k > 0)
			{
				// Clones start unparented, so they are moved under the base item's parent with
				// false, which keeps their local values; the localPosition set next is therefore
				// relative to that parent.
				obj.transform.SetParent(ObjBaseQuestListItem.transform.parent, false);
			}
			// Rows are stacked 125 units apart below the base; row 3 sits 375 lower.
			obj.transform.localPosition = new Vector2(baseItemPosX, ObjBaseQuestListItem.transform.localPosition.y - 125 * k);
			obj.GetComponent<ItemsQuestProgressList>().SetItem(k);
			if (showEffect)
			{
				obj.SetActive(false);
				// The waits happen one after another inside the loop, so they add up: row 0
				// appears at 0.04s, row 1 at 0.32s and row 2 at 0.84s.
				yield return new WaitForSeconds(k * 0.24f + 0.04f);
				obj.SetActive(true);
				// Because of From(), the row slides from x -220 to its current anchored x.
				obj.GetComponent<RectTransform>().DOAnchorPosX(-220f, 0.44f).SetEase(Ease.OutBack).From();
				SoundSFX.Play(SFXIndex.BlockSwap);
			}
			k++;
		}
		yield return null;
	}

	private void Update()
	{
		// The claim button shows only while all quests are clear and the reward has not yet been
		// received. After claiming, the completed mark shows; otherwise the gauge shows.
		if (!MonoSingleton<QuestManager>.Instance.IsRecvAllClearReward && MonoSingleton<QuestManager>.Instance.IsAllClear())
		{
			ObjGaugeBar.SetActive(false);
			ObjCompleted.SetActive(false);
			ObjAllClearGet.SetActive(true);
		}
		else
		{
			ObjAllClearGet.SetActive(false);
			if (MonoSingleton<QuestManager>.Instance.IsAllClear())
			{
				ObjGaugeBar.SetActive(false);
				ObjCompleted.SetActive(true);
			}
			else
			{
				ObjGaugeBar.SetActive(true);
				ObjCompleted.SetActive(false);
			}
		}
		// Reset is enabled once more than ResetQuestCoolTimeHour hours have passed since
		// lastResetTimestamp.
		if ((DateTime.UtcNow - Utils.UnixTimeStampToDateTime(MonoSingleton<QuestManager>.Instance.lastResetTimestamp)).TotalHours > MonoSingleton<ServerDataTable>.Instance.ResetQuestCoolTimeHour)
		{
			ButtonReset.interactable = true;
			ObjTextReset.SetActive(true);
			TextResetCoolTime.gameObject.SetActive(false);
			return;
		}
		ButtonReset.interactable = false;
		ObjTextReset.SetActive(false);
		TextResetCoolTime.gameObject.SetActive(true);
		// Remaining seconds are the cooldown hours times 3600 minus the elapsed seconds; for
		// example, 24 hours with 3600s elapsed gives 82800.
		int cooltime = MonoSingleton<ServerDataTable>.Instance.ResetQuestCoolTimeHour * 3600 - (Utils.ConvertToTimestamp(DateTime.UtcNow) - MonoSingleton<QuestManager>.Instance.lastResetTimestamp);
		TextResetCoolTime.text = Utils.GetTimeFormat(cooltime);
	}

	public void OnPressAllClearRewardGet()
	{
		// This repeats Update's claim condition, so the reward is received at most once. It is
		// granted before the reward popup opens, and that popup only displays it.
		if (!MonoSingleton<QuestManager>.Instance.IsRecvAllClearReward && MonoSingleton<QuestManager>.Instance.IsAllClear())
		{
			MonoSingleton<QuestManager>.Instance.RecvAllClearReward();
			PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
			if (popupRewardItems)
			{
				popupRewardItems.SetData((ServerItemIndex)MonoSingleton<ServerDataTable>.Instance.QuestAllCelarRewardItemIndex, MonoSingleton<ServerDataTable>.Instance.QuestAllClearRewardCount);
			}
		}
	}

	public override void OnEventClose()
	{
		base.OnEventClose();
		if (MonoSingleton<PlayerDataManager>.Instance.CheckFortuneCondition())
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupFortuneCookie, false, null, null, null, false, false, false, false, true);
		}
	}

	public void OnPressButtonInfo()
	{
		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestTip);
	}

	public void OnPressButtonReset()
	{
		// The confirm popup receives ProcessResetQuest as its callback, so quests reset only when
		// the user confirms.
		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestReset, true, null, ProcessResetQuest);
	}

	private void ProcessResetQuest()
	{
		MonoSingleton<QuestManager>.Instance.ResetQuest();
		StartCoroutine(ShowData(true));
	}

	public PopupQuestList()
	{
	}
}
