/// <summary>
/// Records star points for a given gid on the server as fire-and-forget, with no callback; MakeForm
/// receives only the path and the packet.
/// </summary>
[System.Serializable]
public class ReqPacketAddStar : ReqPacketBase
{
    public int gid;
    public int star_point;
}

public class PacketAddStar : NetRequestBase
{
    private const string subUrl = "m_json_add_star.php";


    public static void Request(int gid, int star_point)
    {
        ReqPacketAddStar cs_req = new ReqPacketAddStar();
        cs_req.gid = gid;
        cs_req.star_point = star_point;
        var msg = WebCommand<ResPacketBase>.MakeForm(subUrl, cs_req);
        NetworkManager.Instance.StartNetwork(msg);
    }
}
