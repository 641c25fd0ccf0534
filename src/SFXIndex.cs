/// <summary>The sound effects that SoundSFX plays by index.</summary>
public enum SFXIndex
{
    ButtonClick,
    GetCoin,
    GetLife,
    BuyBooster,
    NeedMoreStar,
    BlockSwap,
    Alien,
    Alien_2,
    LeagueUp,
    LeagueDown,
    OCCLevelFailEffect,
}
