/// <summary>
/// Reports an ad check of the given kind to the server with no callback; the reply is typed only as
/// ResPacketBase and nothing here reads it.
/// </summary>
[System.Serializable]
public class ReqPacketAdCheck : ReqPacketBase
{
    public string kind;
}

public class PacketAdCheck : NetRequestBase
{
    private const string subUrl = "m_json_ad_check.php";


    public static void Request(string data)
    {
        ReqPacketAdCheck cs_req = new ReqPacketAdCheck();
        cs_req.kind = data;
        var msg = WebCommand<ResPacketBase>.MakeForm(subUrl, cs_req);
        NetworkManager.Instance.StartNetwork(msg);
    }
}
