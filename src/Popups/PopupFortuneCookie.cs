/// <summary>
/// The fortune cookie that the quest list opens on closing when PlayerDataManager.CheckFortuneCondition
/// holds (the first quests, all rewarded, or their days run out): opening it draws the new quests
/// and shows them in the quest list.
/// </summary>
public class PopupFortuneCookie : PopupCombination
{
    public void OnPressButtonOpen()
    {
        MonoSingleton<QuestManager>.Instance.ResetQuest();
        OnEventClose();
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupQuestList);
    }
}
