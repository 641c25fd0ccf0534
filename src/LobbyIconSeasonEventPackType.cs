/// <summary>The looks of the season event pack icon.</summary>
public enum LobbyIconSeasonEventPackType
{
    None,
    BlackFriday,
    Christmas,
    CommonSeasonal,
}
