/// <summary>
/// Request packet that carries only the spin step chosen by the caller.
/// </summary>
[System.Serializable]
public class ReqPacketStepSpin : ReqPacketBase
{
    public int step;
}
