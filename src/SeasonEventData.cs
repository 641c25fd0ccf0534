/// <summary>The event-table indexes of the season events that the lobby compares with.</summary>
public static class SeasonEventData
{
    public const int ValentineEvent = 4;
}
