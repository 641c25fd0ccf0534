/// <summary>The tutorials that TutorialBlockerEvent plays, each a list of scripted steps.</summary>
public enum TutorialBlockerType
{
    None,
    GameFirstStart,
    PreBooster,
    BuyCoin,
    BuyLife,
    Buy5Move,
    UseInBoosterHammer,
    UseInBoosterCandyPack,
    UseInBoosterCandyCrane,
    UseInBoosterShuffle,
    StepSpin,
    EventSpin,
    ChristmasEvent,
    ValentineEvent,
    CommonSeasonalEvent,
    GretelsTreeFirst,
}
