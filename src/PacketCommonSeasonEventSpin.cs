/// <summary>
/// Seasonal spin packets: integer event type, tier and spin type go out, and the response's error
/// state comes from its spin data.
/// </summary>
[System.Serializable]
public class ReqPacketCommonSeasonEventSpin : ReqPacketBase
{
    public int event_type;
    public int user_tier;
    public int spin_type;
}

[System.Serializable]
public class ResPacketCommonSeasonEventSpin : ResPacketBase
{
    public PacketDataCommonSeasonEventSpin m_EVENT_SPIN;

    public bool IsError()
    {
        return m_EVENT_SPIN.IsError();
    }
}
