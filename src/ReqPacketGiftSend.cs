/// <summary>Sends a gift to friends.</summary>
[System.Serializable]
public class ReqPacketGiftSend : ReqPacketBase
{
    public string s_uid;
    public string action_type;
    public string send_type;
}
