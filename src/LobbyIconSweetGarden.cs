/*
 * Sweet garden icon that lights its notice when the garden allows a user action, and loads the
 * garden scene when pressed. LateUpdate recomputes the notice unless a forced notice is active;
 * OnEnable clears that forced flag and re-arms the button. A press disables the button until the
 * object is enabled again, which blocks repeated scene loads. The hit-effect helpers spawn a
 * short-lived effect above the icon, either at once or after a delay as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class LobbyIconSweetGarden : LobbyIcon
{
    #region Private Variables
    LobbyIconType type = LobbyIconType.SweetGarden;
    bool isActiveNoti = false;
    bool isOnNoticeAndAni = false;
    /// <summary>
    /// One-shot press guard, cleared on a press and restored only in OnEnable.
    /// </summary>
    bool enalbeButton = true;
    #endregion Private Variables

    #region Public Variables
    public Animator ani;
    public GameObject PrefabGretelsTreeMenuHitEffect;

    public GameObject ObjNotice;
    #endregion Publi Variables

    #region MonoBehaviour Methods
    void OnEnable()
    {
        enalbeButton = true;
        // Resetting the flag lets LateUpdate take over again after re-enable, but the badge keeps
        // whatever state it showed until the next LateUpdate.
        isOnNoticeAndAni = false;
    }

    void LateUpdate()
    {
        if (isOnNoticeAndAni)
        {
            return;
        }
        if (SceneGretelsTree.IsEnableContents() && gameObject.activeSelf)
        {
            // During the UX test isActiveNoti is not recomputed, so the badge keeps its last
            // value.
            if (!MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
            {
                isActiveNoti = SceneGretelsTree.IsEnableUserAction();
            }

            ObjNotice.SetActive(isActiveNoti);
            ani.enabled = isActiveNoti;
        }
    }

    public void SetGretelsTreeMenuHitEffect()
    {
        GameObject HitEffectGo = Instantiate(PrefabGretelsTreeMenuHitEffect);
        if (HitEffectGo)
        {
            // Passing false keeps the prefab's local transform relative to the icon, and the
            // effect is then placed 36 units above the icon's origin.
            HitEffectGo.transform.SetParent(transform, false);
            HitEffectGo.transform.localPosition = new Vector3(0f, 36f, 0f);
            // The effect removes itself after one second, so repeated hits do not pile up objects.
            Destroy(HitEffectGo, 1f);
        }
    }
    /// <summary>
    /// Must be started with StartCoroutine, since calling it directly only creates the iterator and
    /// never spawns the effect.
    /// </summary>
    public IEnumerator DelaySetGretelsTreeMenuHitEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        SetGretelsTreeMenuHitEffect();
    }
    #endregion MonoBehaviour Methods

    #region Triggers methods
    public void OnPressButtonGretelsTree()
    {
        if (!enalbeButton)
        {
            return;
        }
        // Unlike the other icons, this one removes itself from the UX test before the analytics
        // are sent and does not call LobbyIconUXTest afterwards.
        MonoSingleton<LobbyManager>.Instance.RemoveUXTestIcon(LobbyIconType.SweetGarden);
        int iconFixLocation = MonoSingleton<LobbyManager>.Instance.GetLobbyIconLocation(type);
        var eventButtonLocation = iconFixLocation == 0 ? AppEventManager.ButtonLocation.LeftTop : AppEventManager.ButtonLocation.LeftBottom;
        int buttonOrder = MonoSingleton<LobbyManager>.Instance.GetIconLocationOrder(type);
        MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonClicked(AppEventManager.LobbyButtonType.Sweet_Garden, eventButtonLocation, buttonOrder, isActiveNoti ? 1 : 0);
        if (MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonAnimationTest(AppEventManager.LobbyButtonType.Sweet_Garden, eventButtonLocation, buttonOrder, isActiveNoti);
        }
        // The guard is closed before the scene load starts, so a second press during loading
        // returns early.
        enalbeButton = false;
        SoundSFX.Play(SFXIndex.ButtonClick);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.GretelsTree, SceneChangeEffect.LoadingTip);
        AppEventManager.m_TempBox.metaGameAccessedBy = AppEventManager.MetaGameAccessedBy.Lobby_Icon;

        // Overrides the access source when the garden's first tutorial blocker is active, before
        // the entered event is sent.
        if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst)
        {
            AppEventManager.m_TempBox.metaGameAccessedBy = AppEventManager.MetaGameAccessedBy.Automatic_Event;
        }
        MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeEntered();
    }
    #endregion Triggers methods

    #region Public Methods

    #endregion Public Methods
    public override void SetOnNoticeAndAnimation()
    {
        isOnNoticeAndAni = true;
        isActiveNoti = true;
        ObjNotice.SetActive(isActiveNoti);
        ani.enabled = isActiveNoti;
    }

    public override void SetOffNoticeAndAnimation()
    {
        isOnNoticeAndAni = false;
        isActiveNoti = false;
        ObjNotice.SetActive(isActiveNoti);
        ani.enabled = isActiveNoti;
    }
}
