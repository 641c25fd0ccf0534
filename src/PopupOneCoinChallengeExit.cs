/*
 * Exit popup for the one-coin challenge. Start lights the markers for cleared levels and picks
 * either the normal-exit panel or the time-over panel. The time-over description depends on which
 * check failed. Update refreshes the remaining dungeon time every frame, and OK closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOneCoinChallengeExit : Popup 
{
    public Text textDungeonRemainTime;
    public GameObject ObjOCCTimeIsOver;
    public GameObject ObjNormalExit;
    public Text textDescription;

    int remainSec = 0;

    /// <summary>
    /// Start indexes every slot up to MaxOCCLevelCount, so each entry must be assigned.
    /// </summary>
    public GameObject[] ObjsClearEffect = new GameObject[ContentsEventManager.MaxOCCLevelCount];

    public override void Start()
    {
        base.Start();

        for (int i=0; i < ContentsEventManager.MaxOCCLevelCount; i++) 
        {
            // Every marker is switched off first, so only the levels before the current one end up
            // lit.
            ObjsClearEffect[i].SetActive(false);

            // Levels before the current one count as cleared: at current level 3, indices 0 and 1
            // are lit.
            if(i < ContentsEventManager.Instance.OCCGetCurrentLevel()-1)
                ObjsClearEffect[i].SetActive(true);
        }

        if (ContentsEventManager.Instance.IsOpeningOCCDungeon() == false || ContentsEventManager.Instance.IsStartedOneCoinChallengeEvent() == false)
        {
            // When both the event and the dungeon are closed, the event-not-started text wins.
            if (ContentsEventManager.Instance.IsStartedOneCoinChallengeEvent() == false)
            {
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(textDescription, "OneCoin_TokenTimeOverDesc");
            }
            else if (ContentsEventManager.Instance.IsOpeningOCCDungeon() == false)
            {
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(textDescription, "OneCoin_TimeOverDesc");
            }

            ObjOCCTimeIsOver.SetActive(true);
            ObjNormalExit.SetActive(false);
        }
        else
        {
            ObjOCCTimeIsOver.SetActive(false);
            ObjNormalExit.SetActive(true);
        }
    }

    void Update () {

        // The time is polled every frame, so the shown value follows the manager without a timer
        // here.
        remainSec = ContentsEventManager.Instance.GetOCCDungeonRemainTime();
        textDungeonRemainTime.text = Utils.GetTimeFormat(remainSec);
    }

    public void OnPressButtonOK()
    {
		SoundSFX.Play(SFXIndex.ButtonClick);
        OnEventClose();
    }
}
