/// <summary>The store the build is published on.</summary>
public enum StoreMarket
{
    GooglePlay,
    AppStore,
    AmazonStore,
    OneStore,
}
