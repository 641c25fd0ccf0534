/// <summary>The season events, numbered as the server's event types.</summary>
public enum ServerSeasonEventType
{
    BlackFriday = 1,
    Christmas = 2,
    Valentine = 4,
    SaintPatrick = 5,
    EasterSunday = 6,
    FamilyDay = 7,
    SummerFestival = 8,
    Halloween = 9,
}
