/*
 * Step spin icon that counts down to the next free spin and then changes to a spin label with a
 * notice and animation. Update acts only when step spin is enabled by server data, the player is
 * past the start level and the player's step spin has not ended. A forced notice from
 * SetOnNoticeAndAnimation stops Update from writing the animator and badge until
 * SetOffNoticeAndAnimation releases it. Presses log analytics and then open the reward popup, or a
 * connection-lost popup when offline. The wheel and background sprites are picked at start from
 * the current multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LobbyIconStepSpin : LobbyIcon
{
    #region Private Variables
    LobbyIconType type = LobbyIconType.StepSpin;
    bool isActiveNoti = false;
    bool isOnNoticeAndAni = false;
    #endregion Private Variables

    #region Public Variables
	public GameObject ObjGroupStepSpinButtons;
    public Animator AniStepSpinButton;
    public Image ImgStepSpinWheel;
    public Image ImgStepSpinBg;
    public Text TextStepSpinRemainTimeSec;
    public Text textMultiply;
    public GameObject ObjNotice;
    #endregion Public Variables


    #region MonoBehaviour Methods

    void Start()
    {
        SetStepSpinImage();
    }

	void Update() 
	{
		// Uses a strict comparison, so a player exactly at stepSpinStartLevel does not see the
		// icon update yet.
		if (MonoSingleton<ServerDataTable>.Instance.enableStepSpin == 1 && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo > MonoSingleton<ServerDataTable>.Instance.stepSpinStartLevel && !MonoSingleton<PlayerDataManager>.Instance.isStepSpinEnded)
		{
            // The remaining time is truncated to whole seconds before it is formatted.
            int remainTimeSec = (int)MonoSingleton<PlayerDataManager>.Instance.GetStepSpinRemainTimeSec();
            if(remainTimeSec > 0 && !PopupStepSpinReward.isTutorial)
            {
                // A notice forced on by SetOnNoticeAndAnimation stays counted while it shows.
                isActiveNoti = isOnNoticeAndAni;
                TextStepSpinRemainTimeSec.text = Utils.GetTimeFormat(remainTimeSec);
            }
            else
            {
                // During the UX test, a ready spin does not turn the notice on by itself, and
                // isActiveNoti keeps its previous value.
                if (!MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
                {
                    isActiveNoti = true;
                }
                TextStepSpinRemainTimeSec.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("Lobby_Icon_Name_Spin");
                // Only Korean and Simplified Chinese get a font swap here; other languages keep
                // the label's current font.
                if(GlobalSetting.GetSystemLanguage() == SystemLanguage.Korean)
                {
                    TextStepSpinRemainTimeSec.font = MonoSingleton<UIManager>.Instance.FontKorean;
                }
                else if(GlobalSetting.GetSystemLanguage() == SystemLanguage.ChineseSimplified)
                {
                    TextStepSpinRemainTimeSec.font = MonoSingleton<UIManager>.Instance.FontSimpledChinese;
                }
            }
            // A forced notice is left as set; otherwise the animator is written only when its
            // state differs, and the badge follows isActiveNoti.
            if (!isOnNoticeAndAni) 
            {
                if (AniStepSpinButton.enabled != isActiveNoti)
                {
                    AniStepSpinButton.enabled = isActiveNoti;
                }

				ObjNotice.SetActive (isActiveNoti);
            }
		}
	}

    #endregion MonoBehaviour Methods

    #region Triggers methods

    public void OnPressButtonStepSpinReward()
    {
        int iconFixLocation = MonoSingleton<LobbyManager>.Instance.GetLobbyIconLocation(type);
        var eventButtonLocation = iconFixLocation == 0 ? AppEventManager.ButtonLocation.LeftTop : AppEventManager.ButtonLocation.LeftBottom;
        int buttonOrder = MonoSingleton<LobbyManager>.Instance.GetIconLocationOrder(type);
        MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonClicked(AppEventManager.LobbyButtonType.Step_Spin, eventButtonLocation, buttonOrder, isActiveNoti ? 1 : 0);

        if (MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonAnimationTest(AppEventManager.LobbyButtonType.Step_Spin, eventButtonLocation, buttonOrder, isActiveNoti);
        }

        // The analytics events above are sent even when offline, and only the popup choice depends
        // on connectivity.
        if ( MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline )
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
        }
        else
        {
            SoundSFX.Play(SFXIndex.ButtonClick);
            // Marks that this reward popup was opened by the player's press, not opened
            // automatically.
            AppEventManager.m_TempBox.AutoStepSpinPopup = false;
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupEventStepSpinReward);
        }
        MonoSingleton<LobbyManager>.Instance.RemoveUXTestIcon(LobbyIconType.StepSpin);
        MonoSingleton<LobbyManager>.Instance.LobbyIconUXTest();
    }
    #endregion Triggers methods

    #region Public Methods
	public void AfterStepSpinClose () 
	{
		// Pulses the button group to 1.3 times its size over 0.5 seconds and back to 1 over
		// another 0.5 seconds, only if the group is active.
		if (ObjGroupStepSpinButtons.activeSelf) {
			Sequence sequence = DOTween.Sequence ();
			sequence.Append (ObjGroupStepSpinButtons.transform.DOScale (1.3f, 0.5f));
			sequence.Append (ObjGroupStepSpinButtons.transform.DOScale (1f, 0.5f));
		}
	}

    public void SetStepSpinImage()
    {
        // A multiplier above 1 selects the coin sprites, and 1 or less selects the normal ones; it
        // runs only at Start, so later multiplier changes need another call.
        if(MonoSingleton<PlayerDataManager>.Instance.currentMultiply > 1)
        {
            ImgStepSpinWheel.sprite = MonoSingleton<UIManager>.Instance.sprStepSpinWheelCoin;
            ImgStepSpinBg.sprite = MonoSingleton<UIManager>.Instance.sprStepSpinBgCoin;
        }
        else
        {
            ImgStepSpinWheel.sprite = MonoSingleton<UIManager>.Instance.sprStepSpinWheelNormal;
            ImgStepSpinBg.sprite = MonoSingleton<UIManager>.Instance.sprStepSpinBgNormal;
        }
    }

    public override void SetOnNoticeAndAnimation()
    {
        isOnNoticeAndAni = true;
        isActiveNoti = true;
        AniStepSpinButton.enabled = isActiveNoti;
        ObjNotice.SetActive(isActiveNoti);
    }

    public override void SetOffNoticeAndAnimation()
    {
        isOnNoticeAndAni = false;
        isActiveNoti = false;
        AniStepSpinButton.enabled = isActiveNoti;
        ObjNotice.SetActive(isActiveNoti);
    }

    #endregion Public Methods

}
