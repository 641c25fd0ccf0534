/// <summary>
/// Coin sale packets; the request adds nothing to the base, and the response checks errors on its
/// sale data.
/// </summary>
[System.Serializable]
public class ReqPacketCoinSale : ReqPacketBase
{
}

[System.Serializable]
public class ResPacketCoinSale : ResPacketBase
{
    public PacketDataCoinSale m_COIN_SALE;

    public bool IsError()
    {
        return m_COIN_SALE.IsError();
    }
}
