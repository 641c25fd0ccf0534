/// <summary>
/// Request packet that names one extra-info field and its new integer value.
/// </summary>
[System.Serializable]
public class ReqPacketSetUserExtraInfo : ReqPacketBase
{
    public string field;
    public int value;
}
