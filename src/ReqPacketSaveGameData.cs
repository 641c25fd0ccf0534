/// <summary>The map tool's save of a level.</summary>
[System.Serializable]
public class ReqPacketSaveGameData : ReqPacketBase
{
    public int gid;
    public string game_data;
    public string ab_test;
}
