/*
 * Builds one row per coin product in the server's table and buys coins through the store, after
 * which the game server verifies the receipt and answers the new balance. OnPressBuy keeps the
 * chosen lid in buyingLid and starts the store purchase. The store then calls OnPurchaseSuccess or
 * OnPurchaseFailed, and each path hides the loading screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The coin shop: one row per coin product of the server's table; a purchase goes through the
/// store, then the game server (NetRequestIAPPurchase) gives the coins.
/// </summary>
public class PopupShopCoin : Popup
{
    public static bool IsBuyCoinTutorial;
    public static bool isNewUser;

    public GameObject PrefabItem;
    public Transform ItemParent;
    public List<GameObject> listItem = new List<GameObject>();

    int buyingLid;

    public override void Start()
    {
        base.Start();
        // This is recomputed each time the shop opens, from whether the player has paid before.
        isNewUser = !MonoSingleton<PlayerDataManager>.Instance.IsPayUser();
        foreach (PacketDataSpecCoin coin in MonoSingleton<ServerDataTable>.Instance.m_dicTableCoin.Values)
        {
            GameObject item = Instantiate(PrefabItem, ItemParent);
            item.name = "Coin" + coin.lid;
            item.GetComponentInChildren<Text>().text = Utils.GetCurrencyNumberString(coin.coin) + " Coins";
            listItem.Add(item);
        }
        MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
    }

    /// <summary>Buys the coin product of the table's lid; the store product is the one before it.</summary>
    public void OnPressBuy(int lid)
    {
        buyingLid = lid;
        // The store's product index is the lid minus one, so lid 3 buys product 2. Loading shows
        // only when BuyProduct reports a started purchase.
        if (MonoSingleton<IAPManager>.Instance.BuyProduct(lid - 1, OnPurchaseSuccess, OnPurchaseFailed))
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
        }
    }

    void OnPurchaseSuccess(PurchaseEventArgs e)
    {
        ReqPacketIAPPurchase req = new ReqPacketIAPPurchase();
        IAPManager.ConvertUnityIAPReceiptToDorteriaServerReceiptData(e, req);
        req.lid = buyingLid;
        req.kind = 1;
        NetRequestIAPPurchase.Request(req, res =>
        {
            MonoSingleton<UIManager>.Instance.HideLoading();
            if (res != null && !res.IsError())
            {
                // The server's balance replaces the local coin count.
                MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_BUY_COIN.myinfo.coin);
            }
        });
    }

    void OnPurchaseFailed(PurchaseFailureReason reason)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        // A player's cancel closes quietly; any other failure opens the failure popup.
        if (reason != PurchaseFailureReason.UserCancelled)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInAppPurchaseFailed);
        }
    }

    public override void OnEventClose()
    {
        IsBuyCoinTutorial = false;
        base.OnEventClose();
    }
}
