public class PopupQuestReset : PopupCombination
{
    /// <summary>
    /// PopupQuestList opens this popup with ProcessResetQuest as its yes callback: the button runs
    /// it and closes the popup.
    /// </summary>
    public void OnPressButtonReset()
    {
        OnEventOK();
    }
}
