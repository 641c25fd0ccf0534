/// <summary>The kinds of quest (the kind of the quest table).</summary>
public enum QuestType
{
    ClearLevel,
    GetStar,
    UseBooster,
    RunTheRoulette,
    GretelsTreeUseWater,
    SendLife,
}
