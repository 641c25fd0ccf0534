/// <summary>
/// Adds nothing to ResPacketBase, so callers see only its members.
/// </summary>
[System.Serializable]
public class ResPacketSetUserExtraInfo : ResPacketBase
{
}
