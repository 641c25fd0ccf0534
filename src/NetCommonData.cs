/// <summary>
/// Converts the configured store into the market string sent to the server; the parameterless
/// overload reads GlobalSetting.storeMarket and hands it to the switch below.
/// </summary>
public class NetCommonData
{
    public static string CurrentGameToken;

    public static string GetStoreMarket()
    {
        return GetStoreMarket(GlobalSetting.storeMarket);
    }

    public static string GetStoreMarket(StoreMarket storeMarket)
    {
        switch (storeMarket)
        {
            case StoreMarket.AmazonStore:
                return "amazon";
            case StoreMarket.GooglePlay:
                return "android";
            case StoreMarket.AppStore:
                return "ios";
            case StoreMarket.OneStore:
                return "onestore";
            // Any StoreMarket value not listed above falls back to "android", the same string
            // GooglePlay gets.
            default:
                return "android";
        }
    }
}
