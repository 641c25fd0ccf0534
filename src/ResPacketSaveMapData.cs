/// <summary>
/// Map save response, also used by clear-all, that holds only a mid string.
/// </summary>
[System.Serializable]
public class ResPacketSaveMapData : ResPacketBase
{
    public string mid;
}
