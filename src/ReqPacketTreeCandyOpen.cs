/// <summary>
/// Request packet that carries only the id of the tree candy to open.
/// </summary>
[System.Serializable]
public class ReqPacketTreeCandyOpen : ReqPacketBase
{
    public int id;
}
