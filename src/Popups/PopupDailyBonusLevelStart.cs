using System;

/// <summary>
/// The daily bonus level's offer, once a day from its start level: OK opens the start of the day's
/// bonus level (one of the week's, by the day), played through the daily bonus level's own start
/// and end.
/// </summary>
public class PopupDailyBonusLevelStart : PopupCombination
{
    public static int GetTodayGid()
    {
        return MapData.BONUS_LEVEL_GID_HEADER + (int)DateTime.Now.DayOfWeek;
    }

    public override void OnEventOK()
    {
        base.OnEventOK();
        MapData.main = new MapData(GetTodayGid()) { mapGameType = MapGameType.DailyBonus };
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameStart);
    }
}
