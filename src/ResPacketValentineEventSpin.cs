/// <summary>
/// Valentine spin response whose error state comes from the m_EVENT_SPIN payload.
/// </summary>
[System.Serializable]
public class ResPacketValentineEventSpin : ResPacketBase
{
    public PacketDataValentineEventSpin m_EVENT_SPIN;

    public bool IsError()
    {
        return m_EVENT_SPIN.IsError();
    }
}
