/*
 * Extends the quest row with the progress of one entry in QuestManager's m_QuestUserData list.
 * SetItem stores the list position, animates the slider from zero, sets the progress text and
 * state, then fills the base row using the entry's quest index. CheckState switches between the
 * in-progress, claimable and finished views. It can run every frame or after a successful claim.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemsQuestProgressList : ItemsQuestList {
    public Slider SliderProgress;
    public Text TextProgress;
	public bool IsCheckUpdateTime = false;
    public GameObject ObjStateInfoInProgress;
    public GameObject ObjStateInfoCompleted;
    public GameObject ObjRewardGet;

    public GameObject ObjGaugeBar;
    public GameObject ObjCompleted;

    /// <summary>
    /// Position in m_QuestUserData that SetItem(int) must set before CheckState, Update or
    /// OnPressGetReward read it.
    /// </summary>
    int listIndex;

    public void SetItem(int orderIndex) {
        listIndex = orderIndex;
        SliderProgress.value = 0f;
        // The slider starts at 0 and eases to the quest's progress over 0.7 seconds, after a 0.4
        // second delay.
        SliderProgress.DOValue(MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].GetProgressSliderValue(), 0.7f).SetEase(DG.Tweening.Ease.OutCubic).SetDelay(0.4f);
        if(TextProgress) {
            TextProgress.text = MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].GetProgressSliderValueText();
        }
        CheckState();
        SetItem(orderIndex, MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].index);
    }

    void CheckState() {
        if(MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].IsComplete()) {
            if(ObjStateInfoInProgress) ObjStateInfoInProgress.SetActive(false);
            if(ObjStateInfoCompleted) ObjStateInfoCompleted.SetActive(true);
            if(ObjRewardGet) ObjRewardGet.SetActive(!MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].isRecvReward);

            // A completed quest whose reward has been received shows the finished view. A
            // completed quest that has not been claimed keeps the gauge and shows the claim
            // button.
            if(MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].isRecvReward) {
                SetListState(true);
            } else {
                SetListState(false);
            }
        }
        else {
            if(ObjStateInfoInProgress) ObjStateInfoInProgress.SetActive(true);
            if(ObjStateInfoCompleted) ObjStateInfoCompleted.SetActive(false);
            if(ObjRewardGet) ObjRewardGet.SetActive(false);
            SetListState(false);
        }
    }

    void SetListState(bool isCompleted) {
        if(ObjGaugeBar) ObjGaugeBar.SetActive(!isCompleted);
        if(ObjCompleted) ObjCompleted.SetActive(isCompleted);
    }

    public void OnPressGetReward() {
        if (MonoSingleton<QuestManager>.Instance.m_QuestUserData[listIndex].OnPressClaim(true))
            CheckState();
    }

    void Update() {
        if(IsCheckUpdateTime) CheckState();
    }
}
