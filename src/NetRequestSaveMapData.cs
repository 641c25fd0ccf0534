/// <summary>
/// Sends both map saves and clear-all-map requests to json_auth_save_map.php. The two methods set
/// ab_test with the same rule and both expect ResPacketSaveMapData, so they differ only in the
/// packet they serialize.
/// </summary>
public class NetRequestSaveMapData : NetRequestBase 
{
    private const string subUrl = "json_auth_save_map.php";

    public static void Request(ReqPacketSaveMapData req, WebCommand<ResPacketSaveMapData>.NetReqCompleteHandler callback, MapPlatformType platformType = MapPlatformType.Mobile, int abTestTarget = 0)
    {
        req.ab_test = ((abTestTarget == 0) ? "a" : "b");
        // Any non-zero target gives "b" unless the platform is Mobile, which forces "a"; for
        // example, target 2 on a non-Mobile platform sends "b".
        if (platformType == MapPlatformType.Mobile)
            req.ab_test = "a";

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketSaveMapData>.MakeFormForMapTool(subUrl, req, platformType, (res) => callback(res)));    
    }

    /// <summary>
    /// Posts the clear request to the save endpoint and applies the same A/B rule as Request.
    /// </summary>
    public static void RequestClearAllMap(ReqPacketClearAllMapData req, WebCommand< ResPacketSaveMapData >.NetReqCompleteHandler callback, MapPlatformType platformType = MapPlatformType.Mobile, int abTestTarget = 0)
    {
        req.ab_test = ((abTestTarget == 0) ? "a" : "b");
        if (platformType == MapPlatformType.Mobile)
            req.ab_test = "a";

        MonoSingleton<NetworkManager>.Instance.StartNetwork(
            WebCommand<ResPacketSaveMapData>.MakeFormForMapTool(subUrl, req, platformType, (res) => callback(res)));    
    }
}
