/// <summary>The map tool's clearing of every map.</summary>
[System.Serializable]
public class ReqPacketClearAllMapData : ReqPacketBase
{
    public string ab_test;
}
