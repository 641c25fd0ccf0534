/// <summary>The kind of level being played.</summary>
public enum MapGameType
{
    Normal,
    OneCoinClear,
    DailyBonus,
}
