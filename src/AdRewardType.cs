/// <summary>The rewards that a watched ad can give.</summary>
public enum AdRewardType
{
    Coin,
    Life,
    Help,
    OneCoin,
    Package,
    Spin,
    ViralTime,
}
