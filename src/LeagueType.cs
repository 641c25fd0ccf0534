/// <summary>The leagues, from the first up.</summary>
public enum LeagueType
{
    None,
    League1,
    League2,
    League3,
    League4,
    League5,
    League6,
    League7,
}
