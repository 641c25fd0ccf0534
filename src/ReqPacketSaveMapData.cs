/// <summary>The map tool's save of a map.</summary>
[System.Serializable]
public class ReqPacketSaveMapData : ReqPacketBase
{
    public int episode;
    public string map_data;
    public string ab_test;
}
