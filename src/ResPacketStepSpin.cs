/// <summary>
/// Step spin response whose IsError reads m_STEP_SPIN, so that payload must be present.
/// </summary>
[System.Serializable]
public class ResPacketStepSpin : ResPacketBase
{
    public PacketDataStepSpinReward m_STEP_SPIN;

    public bool IsError()
    {
        return m_STEP_SPIN.IsError();
    }
}
