/*
 * Lobby icon for the one-coin challenge event that switches between an open and a closed look each
 * frame and routes presses either to the entrance popup or straight into the challenge scene.
 * While the event is running and not yet cleared, it shows the open object if the dungeon can be
 * entered. Otherwise it shows a token count, the time remaining and a gauge. Presses send click
 * analytics, plus a UX-test event carrying the animator's enabled state. The notice overrides only
 * enable or disable that animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyIconOneCoinChallenge : LobbyIcon
{
    #region Private Variables
    LobbyIconType type = LobbyIconType.OnecoinChallenge;
    int OCCRemainTime;

    #endregion Private Variables

    #region Public Variables

    public GameObject ObjOCCOpen;
    public GameObject ObjOCCClose;
	public Text TextOCCToken;
    public Text TextOCCRemainTime;
    public Slider OCCTokenGage;
    public Animator ani;
    #endregion Public Variables

    #region MonoBehaviour Methods

	void Start () 
    {
        // The animator starts disabled during the UX test; SetOnNoticeAndAnimation and
        // SetOffNoticeAndAnimation may switch it later.
        ani.enabled = !MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest();
	}
	
	/// <summary>
	/// MonoBehaviour method called once per frame if the MonoBehaviour is enabled.
	/// </summary>
	void Update () 
    {

		// 원코인 챌린지
		if (MonoSingleton<ContentsEventManager>.Instance.IsStartedOneCoinChallengeEvent () &&
			! MonoSingleton<ContentsEventManager>.Instance.DoesClearOneCoinChallenge ()) {
            
            // When the event is not started or is already cleared, neither branch runs, and both
            // objects keep whatever state they last had.
            if (MonoSingleton<ContentsEventManager>.Instance.CanIEnterDungoen())
            {
                ObjOCCOpen.SetActive(true);
                ObjOCCClose.SetActive(false);
            }
            else
            {
                int haveTokenCount = MonoSingleton<ContentsEventManager>.Instance.GetOCCTokenCount();
				int maxTokenCount = MonoSingleton<ContentsEventManager>.Instance.EntranceFee;
                TextOCCToken.text = haveTokenCount + "/" + maxTokenCount;
                
                OCCRemainTime = MonoSingleton<ContentsEventManager>.Instance.GetOCCRemainTime();
                TextOCCRemainTime.text = Utils.GetTimeFormat(OCCRemainTime);

				// Maps the token count into 0.12 to 0.88 of the slider, so an empty count still
				// shows a sliver and a full count stops short of the end; for example, 2 of 4
				// tokens gives 2 * 0.19 + 0.12 = 0.5.
				OCCTokenGage.value = haveTokenCount*(0.76f/maxTokenCount)+0.12f;

                ObjOCCOpen.SetActive(false);
                ObjOCCClose.SetActive(true);
            }
		}
	}

    public void OnPressButtonOneCoinChallenge()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        int iconFixLocation = MonoSingleton<LobbyManager>.Instance.GetLobbyIconLocation(type);
        // A location of 0 means top-left, and any other value is reported as bottom-left.
        var eventButtonLocation = iconFixLocation == 0 ? AppEventManager.ButtonLocation.LeftTop : AppEventManager.ButtonLocation.LeftBottom;
        int buttonOrder = MonoSingleton<LobbyManager>.Instance.GetIconLocationOrder(type);

        MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonClicked(AppEventManager.LobbyButtonType.One_Coin_Clear, eventButtonLocation, buttonOrder);
        if (MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest())
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventUXLobbyButtonAnimationTest(AppEventManager.LobbyButtonType.One_Coin_Clear, eventButtonLocation, buttonOrder, ani.enabled);
        }

		// If the player has not entered yet, the entrance popup opens so the fee can be handled;
		// once entered, the challenge scene loads directly.
		if (!MonoSingleton<ContentsEventManager>.Instance.EnterDungeon) {
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeEntrance);
		} else {
			MonoSingleton<SceneControlManager>.Instance.LoadScene (SceneType.OneCoinChallenge, SceneChangeEffect.LoadingTip);
		}
        MonoSingleton<LobbyManager>.Instance.RemoveUXTestIcon(LobbyIconType.OnecoinChallenge);
        MonoSingleton<LobbyManager>.Instance.LobbyIconUXTest();
    }

    public override void SetOnNoticeAndAnimation()
    {
        ani.enabled = true;
    }

    public override void SetOffNoticeAndAnimation()
    {
        ani.enabled = false;
    }

    #endregion Public Methods
}
