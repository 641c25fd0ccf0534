/// <summary>
/// Tutorial completion response; IsError reads m_EVENT_TUTORIAL and throws if that payload is null.
/// </summary>
[System.Serializable]
public class ResPackettValentineTutorialComplete : ResPacketBase
{
    public PacketDataValentineTutorialComplete m_EVENT_TUTORIAL;

    public bool IsError()
    {
        return m_EVENT_TUTORIAL.IsError();
    }
}
