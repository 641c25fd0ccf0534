/// <summary>
/// Version-check request with no fields beyond those of ReqPacketBase.
/// </summary>
[System.Serializable]
public class ReqPacketVersionCheck : ReqPacketBase
{
}
