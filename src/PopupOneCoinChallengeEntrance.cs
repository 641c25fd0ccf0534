/*
 * Entrance popup for the one-coin challenge. On Start it asks ContentsEventManager whether entry
 * is allowed and shows either the ready panel or the shortfall panel with a token count and gauge.
 * OK then either loads the challenge scene or, if entry is still not allowed, presses the lobby's
 * current level ball and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOneCoinChallengeEntrance : Popup 
{
    public GameObject ObjTokenFull;
    public GameObject ObjTokenNotFull;

    public Text TextToken;

    public Slider tokenGage;

    public override void Start()
    {
        base.Start();
        int haveToken = ContentsEventManager.Instance.GetOCCTokenCount();
        int needToken = ContentsEventManager.Instance.EntranceFee;

        if (ContentsEventManager.Instance.CanIEnterDungoen()) 
        {
            ObjTokenFull.SetActive(true);
            ObjTokenNotFull.SetActive(false);
        } else 
        {
            ObjTokenFull.SetActive(false);
            ObjTokenNotFull.SetActive(true);

            TextToken.text = haveToken + " / " + needToken;
            // Cast to float before dividing, so 3 of 5 tokens gives a gauge of 0.6 instead of
            // integer 0.
            tokenGage.value = (float)haveToken / needToken;
        }
    }

    void Update () {
    
    }

    public void OnPressButtonOK()
    {
        // Entry is checked again when the button is pressed instead of reusing the result from
        // Start.
        if (ContentsEventManager.Instance.CanIEnterDungoen()) {
			SoundSFX.Play(SFXIndex.ButtonClick);
            SceneControlManager.Instance.LoadScene(SceneType.OneCoinChallenge, SceneChangeEffect.LoadingTip, new Color());
        } else 
        {
            MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
            OnEventClose();
        }
    }
}
