/*
 * Shows one booster's name in the in-level shop: SetPopup stores the booster type and looks up the
 * localized name under a key built from the type name.
 */
using UnityEngine.UI;

/// <summary>The in-level shop of one booster.</summary>
public class PopupInGameItemStore : Popup
{
    public Text TextName;

    public Booster.BoosterType boosterType;

    public void SetPopup(Booster.BoosterType type)
    {
        boosterType = type;
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextName, "Booster_Name_" + type);
    }
}
