/// <summary>
/// Christmas spin packets: the request carries a multiple, and the response delegates its error
/// check to the nested spin data.
/// </summary>
[System.Serializable]
public class ReqPacketChristmasEventSpin : ReqPacketBase
{
    public int multiple;
}

[System.Serializable]
public class ResPacketChristmasEventSpin : ResPacketBase
{
    public PacketDataChristmasEventSpin m_EVENT_SPIN;

    public bool IsError()
    {
        return m_EVENT_SPIN.IsError();
    }
}
