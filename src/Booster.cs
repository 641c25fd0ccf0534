/// <summary>The boosters of the puzzle board; BoosterType indexes PlayerDataManager.BoosterCount.</summary>
public class Booster
{
    public enum BoosterType
    {
        NONE,
        Hammer,
        CandyPack,
        CandyCrane,
        Shuffle,
        PlayWithItem,
        PrePlusMove,
        PreWhiteCandy,
        PreCandyPack,
        PrePlusMove4,
        PrePlusMove5,
        PrePlusMove6,
        PrePlusMove7,
    }
}
