using UnityEngine;
using UnityEngine.UI;

/// <summary>The cross-promotion of another game of the maker: Go opens its store page, an address from the server's table.</summary>
public class PopupCrossPromotion : Popup
{
    public enum CrossPromotionType
    {
        FF,
    }

    public Text TextDesc;

    CrossPromotionType promotionType;

    public void SetPopup(CrossPromotionType type)
    {
        promotionType = type;
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextDesc, "CrossPromotion_" + type);
    }

    public void OnPressGo()
    {
        Application.OpenURL(MonoSingleton<ServerDataTable>.Instance.crossPromotionStoreUrl);
        OnEventClose();
    }
}
