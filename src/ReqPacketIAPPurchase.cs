/// <summary>A coin purchase to verify: the coin product and its kind.</summary>
[System.Serializable]
public class ReqPacketIAPPurchase : ReqPacketIAPReceipt
{
    public int lid;
    public int kind;
}
