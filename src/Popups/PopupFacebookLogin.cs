using UnityEngine.UI;

/// <summary>Invites the player to sign in with Facebook, from the place that opened it.</summary>
public class PopupFacebookLogin : Popup
{
    public Text TextDesc;

    AppEventManager.FacebookLoginFromWhere fromWhere;

    public void SetPopup(bool isReward, AppEventManager.FacebookLoginFromWhere from)
    {
        fromWhere = from;
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextDesc, isReward ? "Popup_FacebookLogin_Reward" : "Popup_FacebookLogin_Desc");
    }

    public void OnPressLogin()
    {
        MonoSingleton<FacebookManager>.Instance.CallFBLogin(fromWhere);
        OnEventClose();
    }
}
