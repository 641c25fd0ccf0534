/// <summary>
/// Saves game data through MakeFormForMapTool after first setting ab_test from the test target and
/// the platform.
/// </summary>
public class NetRequestSaveGameData : NetRequestBase 
{
    private const string subUrl = "json_auth_save_game.php";

    public static void Request(ReqPacketSaveGameData req, WebCommand<ResPacketSaveGameData>.NetReqCompleteHandler callback, MapPlatformType platformType = MapPlatformType.Mobile, int abTestTarget = 0)
    {
        req.ab_test = ((abTestTarget == 0) ? "a" : "b");
        // Mobile always overrides ab_test to "a", so abTestTarget only counts on other platforms;
        // for example, target 1 on Mobile still sends "a".
        if (platformType == MapPlatformType.Mobile)
            req.ab_test = "a";

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketSaveGameData>.MakeFormForMapTool(subUrl, req, platformType, (res) => callback(res)));
        
    }


}
