/// <summary>
/// Save-game response that holds only the mid string returned by the server.
/// </summary>
[System.Serializable]
public class ResPacketSaveGameData : ResPacketBase
{
    public string mid;
}
