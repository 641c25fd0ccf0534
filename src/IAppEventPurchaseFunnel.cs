/// <summary>A purchase popup that reports how far the player got in buying.</summary>
public interface IAppEventPurchaseFunnel
{
    void SendAppEventPurchaseFunnel(int beforeCoin, AppEventManager.PurchaseReachedStep step);
}
