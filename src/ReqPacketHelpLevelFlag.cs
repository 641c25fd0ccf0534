/// <summary>
/// Adds no fields, so only what ReqPacketBase carries goes to the server.
/// </summary>
[System.Serializable]
public class ReqPacketHelpLevelFlag : ReqPacketBase
{
}
