/// <summary>A request that carries the store's receipt of a purchase, for the server to verify.</summary>
[System.Serializable]
public class ReqPacketIAPReceipt : ReqPacketBase
{
    public string product_id;
    public string transaction_id;
    public string receipt;
    public float price;
    public string currency;
}
