/*
 * Failure popup for the one-coin challenge. SetPopup stores whether the dungeon is over and starts
 * a coroutine. The coroutine lights every cleared level, then turns them into fail markers one by
 * one, last first. Exit returns to the lobby when the dungeon is over and otherwise reloads the
 * challenge scene.
 */
using UnityEngine;
using System.Collections;

public class PopupOneCoinChallengeFail : Popup 
{
    /// <summary>
    /// Set only by SetPopup; it stays false until then, so Exit reloads the challenge scene.
    /// </summary>
    bool DungeonIsOver = false;

    public GameObject[] ObjsClearEffect = new GameObject[ContentsEventManager.MaxOCCLevelCount];
    public GameObject[] ObjsFailEffect = new GameObject[ContentsEventManager.MaxOCCLevelCount];

    public void SetPopup(bool DungeonEnd)
    {
        int level = ContentsEventManager.Instance.OCCGetCurrentLevel();
        DungeonIsOver = DungeonEnd;

        // The level effects are only set up from here, so they show only after SetPopup is called.
        StartCoroutine(SetLevelEffect(level));
    }

    IEnumerator SetLevelEffect(int level)
    {
        for (int i=0; i < ContentsEventManager.MaxOCCLevelCount; i++) 
        {
            ObjsClearEffect[i].SetActive(false);
            ObjsFailEffect[i].SetActive(false);
        }
        // At level 1 or lower no index qualifies, so no clear marker is lit.
        for (int i=0; i < ContentsEventManager.MaxOCCLevelCount; i++) 
        {
            if(i < level-1)
                ObjsClearEffect[i].SetActive(true);
        }
        // Walks back from the last cleared index: at level 4 it flips indices 2, 1, 0, each 0.333
        // seconds after the last. At level 1 it starts at -1 and never runs.
        for (int i=level-2; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.333f);
            SoundSFX.Play(SFXIndex.OCCLevelFailEffect);
            ObjsFailEffect[i].SetActive(true);
            ObjsClearEffect[i].SetActive(false);
        }
    }

    public void OnPressButtonExit()
    {
		SoundSFX.Play(SFXIndex.ButtonClick);
        if (DungeonIsOver == true) {
            SceneControlManager.Instance.LoadScene(SceneType.Lobby, SceneChangeEffect.Color, new Color());
        } else
        {
            SceneControlManager.Instance.LoadScene(SceneType.OneCoinChallenge, SceneChangeEffect.LoadingTip, new Color());
        }
    }
}
