/// <summary>
/// Valentine spin request carrying the spin type and the user tier.
/// </summary>
[System.Serializable]
public class ReqPacketValentineEventSpin : ReqPacketBase
{
    public int spin_type;
    public int user_tier;
}
