/// <summary>The A/B group of the interstitial ad test.</summary>
public enum InterstitalADTestGroup
{
    None,
    A,
    B,
}
