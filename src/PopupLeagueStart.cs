/// <summary>
/// Popup whose OK button closes it through OnClick.
/// </summary>
public class PopupLeagueStart : Popup
{
	public void OnClick()
	{
		OnEventClose();
	}
}
