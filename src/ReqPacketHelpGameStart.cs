/// <summary>Starts a level to help a friend.</summary>
[System.Serializable]
public class ReqPacketHelpGameStart : ReqPacketBase
{
    public string f_uid;
    public int gid;
}
