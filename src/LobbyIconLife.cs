/*
 * Heart icon in the lobby that opens the life shop and reports the click to analytics. Its glow
 * effect is hidden while the lobby icon UX test is running.
 */
using UnityEngine;

public class LobbyIconLife : LobbyIcon
{
    public GameObject UIEffect;
    void Start()
    {
        // The effect is set once at start; a later change in the UX test state does not toggle it
        // here.
        UIEffect.SetActive(!MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest());
    }
    public void OnPopupShopLife()
    {
        MonoSingleton<UIManager>.Instance.OnPopupShopLife();
        MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonClicked(AppEventManager.LobbyButtonType.Heart, AppEventManager.ButtonLocation.Top, 1, -1);
        if (MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonAnimationTest(AppEventManager.LobbyButtonType.Heart, AppEventManager.ButtonLocation.Top, 1, false);
        }
        // Runs after the click events are sent, so they report the test state as it was before the
        // press.
        MonoSingleton<LobbyManager>.Instance.LobbyIconUXTest();
    }
}
