/*
 * Shows the one coin challenge map: one level ball per child button, a marker on the current level
 * and a player profile frame floating above it. Start builds the level balls before the profile,
 * because the profile is placed using the list the balls fill. The challenge's content manager
 * holds the current level and gids, and it keeps a reference to this scene. On show, the scene
 * opens a pending mid reward popup or, when no popup is open, presses the current level ball.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SceneOneCoinChallenge : SceneClass {
	public GameObject levelballsParent;
    public GameObject prefabCurrentLevelEffect;

    public Camera CoinCurrencyCamera;

	public GameObject PrefabProfileFrameUser;

    // Mid Reward
    public GameObject ObjMidRewardBoard;

    /// <summary>
    /// Filled in child order by LoadLevelballs; index n holds level n + 1, so the current level L
    /// is found at index L - 1.
    /// </summary>
    List<UILevelBallButton> listLevelBallButton = new List<UILevelBallButton>();

    // Use this for initialization
    void Start()
    {
        // The 0.3 s crossfade applies to this track only; setting it back to 0 makes later track
        // changes immediate.
        SoundManager.SetCrossDuration(0.3f);
        SoundManager.PlayConnection("OneCoinChallenge", false);
        SoundManager.SetCrossDuration(0);

        LoadLevelballs();
        LoadPlayerProfile();

        // The mid reward board shows only while a mid reward exists and the current level is 3 or
        // lower.
        ObjMidRewardBoard.SetActive( MonoSingleton<ContentsEventManager>.Instance.isThereMidReward
                                     && MonoSingleton<ContentsEventManager>.Instance.OCCGetCurrentLevel() <= 3 );


        ContentsEventManager.Instance.OpenDungeon();
        ContentsEventManager.Instance.OCCScene = this;
	}

    public override IEnumerator OnSceneShow()
    {
        // The pending flag is cleared before the popup opens, so the reward popup appears only
        // once per request.
        if ( MonoSingleton<ContentsEventManager>.Instance.IsOpeningPopupRewardMid )
        {
            MonoSingleton<ContentsEventManager>.Instance.IsOpeningPopupRewardMid = false;
            PopupOneCoinChallengeReward popupCommon = MonoSingleton<PopupManager>.Instance.Open( PopupType.PopupOneCoinChallengeReward ) as PopupOneCoinChallengeReward;
            popupCommon.SetData(false);
        }

        // The current level ball is pressed only when the popup manager reports no open popup.
        if( MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupNone )
        {
            OpenLevelBall();
        }
        
        yield return null;
    }

	void LoadLevelballs()
	{
        UILevelBallButton[] levelballs = this.levelballsParent.GetComponentsInChildren<UILevelBallButton>();
        int i = 0;

        foreach( UILevelBallButton levelball in levelballs )
		{
            // Levels count from 1 while GetOCCGid takes the zero based index; the third child
            // becomes level 3 and uses gid index 2.
            int level = i + 1;

            bool islock = false;

            listLevelBallButton.Add(levelball);

            islock = ContentsEventManager.Instance.IsLockedLevel( level );

            levelball.SetLevelBallOCC( level, ContentsEventManager.Instance.GetOCCGid( i ), islock );

            if( level == MonoSingleton<ServerDataTable>.Instance.OCCMidRewardLevel )
            {
                // The board is reparented to the mid reward level's ball, then offset at (120,
                // -60) from it.
                ObjMidRewardBoard.transform.SetParent( levelball.transform );
                ObjMidRewardBoard.transform.localPosition = new Vector3( 120, -60 );
            }

            if ( level == ContentsEventManager.Instance.OCCGetCurrentLevel() )
			{
                // Only the current level gets the highlight effect, placed at local z -1 with its
                // particles scaled to 0.85 by 0.8.
                GameObject currentLevelEffect = Instantiate( prefabCurrentLevelEffect, levelball.transform );
				currentLevelEffect.transform.localPosition = new Vector3(0, 0, -1);
                currentLevelEffect.transform.localScale = Vector3.one;
                currentLevelEffect.GetComponentInChildren<ParticleSystem>().gameObject.transform.localScale = new Vector3( 0.85f, 0.8f, 1 );
            }
            else
			{
				// Every other ball, locked or not, has its button disabled, so only the current
				// level can be pressed.
				levelball.gameObject.GetComponent<Button>().interactable = false;
			}

            i++;
		}
    }

    void LoadPlayerProfile()
	{
		GameObject objProfileFrameUser = Instantiate(PrefabProfileFrameUser);
		Utils.SetLayers(objProfileFrameUser, levelballsParent.layer);
		objProfileFrameUser.transform.SetParent(levelballsParent.transform.parent, false);
		objProfileFrameUser.transform.SetAsLastSibling();
        // Requires the current level to be between 1 and the number of level balls, or the index
        // is out of range; the frame starts at the ball's world position and is then raised 60
        // local units.
        objProfileFrameUser.transform.position = listLevelBallButton[ContentsEventManager.Instance.OCCGetCurrentLevel() - 1].transform.position;
        objProfileFrameUser.transform.localPosition += new Vector3( 0, 60, 0 );
        objProfileFrameUser.GetComponent<UILobbyProfileFrame>().SetData(PlayerDataManager.Instance.FbID, FacebookManager.Instance.GetPictureURL(PlayerDataManager.Instance.FbID, 57, 57));

        TweenPosition tweenPos = objProfileFrameUser.GetComponent<TweenPosition>();
        if ( tweenPos )
        {
            // The bob tween runs from the raised position to 10 units above it.
            tweenPos.from = objProfileFrameUser.transform.localPosition;
            tweenPos.to = objProfileFrameUser.transform.localPosition + new Vector3( 0f, 10f, 0f );
        }
    }

    void OpenLevelBall()
    {
        // Same range rule as the profile frame: a current level of 0 or above the ball count gives
        // an invalid index.
        int idx = MonoSingleton<ContentsEventManager>.Instance.OCCGetCurrentLevel() - 1;
        listLevelBallButton[idx].OnPressButton();
    }

    public void OnPressButtonBack()
    {
        if (AmazonMissionManager.Instance.IsChallenging() == true)
		{
			// The flag is set before the lobby loads, so it is already in place when the lobby
			// starts.
			AmazonMissionManager.Instance.onChallengePopupInLobby = true;
		}

        SoundSFX.Play(SFXIndex.ButtonClick);
        // default(Color) is all zeros, a transparent black, used as the color transition.
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby, SceneChangeEffect.Color, default(Color));
    }

    public void OnPopupShopCoin( Button addButton )
    {
        MonoSingleton<UIManager>.Instance.OnPopupShopCoin( addButton );
    }

    public void OnPopupShopLife()
    {
        MonoSingleton<UIManager>.Instance.OnPopupShopLife();
    }

    public void OnPopupLeague()
    {
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueRanking);
    }

}
