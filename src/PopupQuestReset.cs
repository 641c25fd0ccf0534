public class PopupQuestReset : Popup
{
    /// <summary>
    /// PopupQuestList opens this popup with ProcessResetQuest as an argument.
    /// </summary>
    public void OnPressButtonReset()
    {
    }
}
