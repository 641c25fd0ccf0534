/// <summary>
/// Sends a time value for a given gid to the special time endpoint as a fire-and-forget call: no
/// callback is registered, and the base response is not read here.
/// </summary>
[System.Serializable]
public class ReqPacketAddSpecificTime : ReqPacketBase
{
    public int gid;
    public int time;
}

public class PacketAddSpecificTime : NetRequestBase
{
    private const string subUrl = "m_json_add_special_time.php";

    public static void Request(int gid, int _time)
    {
        ReqPacketAddSpecificTime cs_req = new ReqPacketAddSpecificTime();
        cs_req.gid = gid;
        cs_req.time = _time;
        var msg = WebCommand<ResPacketBase>.MakeForm(subUrl, cs_req);
        NetworkManager.Instance.StartNetwork(msg);
    }
}
