/// <summary>Takes (or sends) a gift: the friends, the action and the kind of gift.</summary>
[System.Serializable]
public class ReqPacketGiftGet : ReqPacketBase
{
    public string s_uid;
    public string action_type;
    public string send_type;
    public int mid;
}
