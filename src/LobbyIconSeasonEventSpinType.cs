/// <summary>The looks of the season event spin icon.</summary>
public enum LobbyIconSeasonEventSpinType
{
    None,
    Valentine,
    CommonSeasonal,
}
