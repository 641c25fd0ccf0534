using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The lobby map and its icons: where each icon stands, which are shown, the level balls and the
/// friends' profiles on the map, the message badge, and the lobby icon UX test. It lives in the
/// lobby scene.
/// </summary>
public class LobbyManager : MonoSingleton<LobbyManager>
{
    /// <summary>The sub menu on the lobby's right (message center, ranking).</summary>
    public class RightSubMenu : MonoBehaviour
    {
        public GameObject ObjPanel;
        public UILobbyPanelMessage panelMessage;
        public UILobbyPanelRanking panelRanking;

        /// <summary>
        /// Opens the menu on the message center or on the friends ranking: a player signed in with
        /// Facebook, or who agreed to lovely friends, sees its list; a guest who has not, the
        /// agreement.
        /// </summary>
        public void Open(bool isRanking)
        {
            ObjPanel.SetActive(true);
            panelMessage.gameObject.SetActive(!isRanking);
            panelRanking.gameObject.SetActive(isRanking);
            bool hasFriends = MonoSingleton<FacebookManager>.Instance.IsLogin || MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_agree_friend > 0;
            if (isRanking && hasFriends) panelRanking.InitWhenLogin();
            else if (isRanking) panelRanking.InitWhenLogout();
            else if (hasFriends) panelMessage.InitWhenLogin();
            else panelMessage.InitWhenLogout();
        }

        public void OnPressMessageTab()
        {
            Open(false);
        }

        public void OnPressRankingTab()
        {
            Open(true);
        }

        public void OnPressClose()
        {
            ObjPanel.SetActive(false);
        }
    }

    public const string LAST_RATING_TICK = "LAST_RATING_TICK";
    public const string RATING_RETRY_COUNT = "RATING_RETRY_COUNT";
    public const string UXTestKey = "LobbyIconUXTest";
    public const int LEVEL_COUNT_BY_EPISODE = MapData.LEVEL_NORMAL_COUNT_PER_EPISODE;

    public static bool CanRewardHardLevel;
    public static bool WaitStageClearLobbyEffect;

    public Camera LobbyCamera;
    public RectTransform MapContent;
    public Text TextMessageAlarmCount;
    public RightSubMenu lobbyRightSubMenu;
    public GameObject ObjCrossPromotionIcon;
    public GameObject[] listLobbyIcons;
    public UILevelBallButton[] levelBalls;
    public GameObject PrefabProfileFrame;

    public LobbyIconLife iconLife;
    public LobbyIconQuest iconQuest;
    public LobbyIconStepSpin iconStepSpin;
    public LobbyIconSweetGarden iconSweetGarden;
    public LobbyIconOneCoinChallenge iconOneCoinChallenge;
    public LobbyIconRemoveAd iconRemoveAd;
    public LobbyIconSeasonEventSpin iconEventSpin;
    public LobbyIconSeasonEventPack iconSeasonEventPack;
    public LobbyIconAmazonChallenge iconAmazonChallenge;

    readonly List<LobbyIconType> removedUXTestIcons = new List<LobbyIconType>();
    readonly List<string> lovelyFriendProfiles = new List<string>();

    public override void Awake()
    {
        base.Awake();
        SceneClass scene = MonoSingleton<SceneControlManager>.Instance.CurrentScene;
        if (scene is SceneLobby)
        {
            transform.SetParent(scene.transform, false);
        }
        UILobbyPanelMap.IsInitialize = false;
    }

    void Start()
    {
        RefreshSeasonEventIcons();
        ShowLobbyIcon(LobbyIconType.SweetGarden, SceneGretelsTree.IsEnableContents());
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        player.NetworkLeagueResult(player.CheckAndOpenLeagueResultPopup);
        MonoSingleton<AmazonMissionManager>.Instance.NetworkAmazonRewardInfo(null);
        StartLobbyTutorials(player);
        // The alien's visit comes to the message center once the wait since the last one has passed, until its last round.
        if (!UILobbyPanelMessage.showMessageViral && !player.isViralMessageOn && player.viralCount < MonoSingleton<ServerDataTable>.Instance.maxViralCount && player.GetViralConditionRemainTimeSec() == 0)
        {
            UILobbyPanelMessage.showMessageViral = true;
            player.MessageCount++;
        }
        if (PlayerPrefs.GetInt(LAST_RATING_TICK, 0) == 0 && player.CanOpenRatingPopup(player.CurrentLevelNo))
        {
            PopupRating.type = RatingType.NEW_POPUP;
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRating);
        }
        if (WaitStageClearLobbyEffect)
        {
            StartCoroutine(ProcessStageClearEffect());
        }
    }

    void Update()
    {
        // The rating popup's answer has been taken: it closes, and the coins it granted are shown.
        if (PopupRating.needPopupRatingCLose)
        {
            PopupRating.needPopupRatingCLose = false;
            PopupRating rating = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupRating;
            if (rating)
            {
                MonoSingleton<PopupManager>.Instance.Close(rating);
            }
            if (PopupRating.isRewardOn)
            {
                MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRatingReward);
            }
        }
        if (!UILobbyPanelMap.IsInitialize)
        {
            RefreshLevelBalls();
            foreach (PacketDataFriend friend in MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.Values)
            {
                AddLovelyFriendProfile(friend);
            }
            UILobbyPanelMap.IsInitialize = true;
        }
        int count = MonoSingleton<PlayerDataManager>.Instance.MessageCount;
        TextMessageAlarmCount.text = count.ToString();
        TextMessageAlarmCount.transform.parent.gameObject.SetActive(count > 0);
    }

    LobbyIcon GetIcon(LobbyIconType type)
    {
        switch (type)
        {
            case LobbyIconType.Quest: return iconQuest;
            case LobbyIconType.StepSpin: return iconStepSpin;
            case LobbyIconType.SweetGarden: return iconSweetGarden;
            case LobbyIconType.OnecoinChallenge: return iconOneCoinChallenge;
            case LobbyIconType.RemoveAd: return iconRemoveAd;
            default: return iconEventSpin;
        }
    }

    public void ShowLobbyIcon(LobbyIconType type, bool isShow)
    {
        GetIcon(type).gameObject.SetActive(isShow);
    }

    /// <summary>0 for the upper left column of icons (the first three types), 1 for the lower one.</summary>
    public int GetLobbyIconLocation(LobbyIconType type)
    {
        return (int)type < 3 ? 0 : 1;
    }

    /// <summary>The icon's place, from 1, among the shown icons of its column.</summary>
    public int GetIconLocationOrder(LobbyIconType type)
    {
        int order = 0;
        for (LobbyIconType other = 0; other <= type; other++)
        {
            if (GetLobbyIconLocation(other) == GetLobbyIconLocation(type) && GetIcon(other).gameObject.activeSelf)
            {
                order++;
            }
        }
        return order;
    }

    /// <summary>Whether this player is in the test group whose lobby icons do not animate until pressed.</summary>
    public bool IsLobbyIconUXTest()
    {
        return PlayerPrefs.GetInt(UXTestKey, 0) == 1;
    }

    public void RemoveUXTestIcon(LobbyIconType type)
    {
        if (!removedUXTestIcons.Contains(type))
        {
            removedUXTestIcons.Add(type);
        }
    }

    /// <summary>During the test, the icons already pressed animate again; the others stay still.</summary>
    public void LobbyIconUXTest()
    {
        if (!IsLobbyIconUXTest())
        {
            return;
        }
        foreach (LobbyIconType type in removedUXTestIcons)
        {
            GetIcon(type).SetOnNoticeAndAnimation();
        }
    }

    public void RefreshCrossPromotionIcon()
    {
        ObjCrossPromotionIcon.SetActive(MonoSingleton<ServerDataTable>.Instance.EnableDorteriaCrossPromotion);
    }

    public void SetStepSpinImage()
    {
        iconStepSpin.SetStepSpinImage();
    }

    /// <summary>The wheel has closed: the spin that a video earned lasts while it is open.</summary>
    public void AfterStepSpinClose()
    {
        PopupStepSpinReward.isAfterSpinAd = false;
        iconStepSpin.AfterStepSpinClose();
    }

    /// <summary>After the daily spin, the update notice opens when the version check found a newer version.</summary>
    public void OpenUpdateBannerAfterDailySpin()
    {
        if (SceneTitle.IsNewVersionReleased)
        {
            PopupUpdateNews popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupUpdateNews) as PopupUpdateNews;
            popup.SetPopup(UpdateType.RecommendUpdate);
        }
    }

    /// <summary>The ball of a level on the map; levels past the balls wrap onto them.</summary>
    public UILevelBallButton GetLevelBall(int index)
    {
        return levelBalls[Mathf.Clamp(index, 0, levelBalls.Length - 1)];
    }

    /// <summary>
    /// The lobby's tutorials: the first game's for a new player before any level is started, and
    /// the garden's once the garden opens, until its flag says it is done (then on the server too).
    /// </summary>
    void StartLobbyTutorials(PlayerDataManager player)
    {
        TutorialBlockerEvent tutorial = MonoSingleton<UIManager>.Instance.tutorialBlockerEvent;
        if (player.IsFirstPlayer && player.CurrentLevelNo == 1 && AppEventManager.m_TempBox.sessionGamePlayCount == 0)
        {
            tutorial.StartBlockerEvent(TutorialBlockerType.GameFirstStart);
        }
        else if (SceneGretelsTree.IsEnableContents() && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(SceneGretelsTree.TutorialKey, false))
        {
            tutorial.StartBlockerEvent(TutorialBlockerType.GretelsTreeFirst, () =>
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(SceneGretelsTree.TutorialKey, true);
                NetRequestSetUserExtraInfo.Request("is_tree_tutorial", 1);
            });
        }
    }

    /// <summary>The message button (the one with the badge) opens the right sub menu on the message center.</summary>
    public void OnPressMessageCenter()
    {
        lobbyRightSubMenu.Open(false);
    }

    /// <summary>The league button: the ranking opens through the week's result, as on the lobby's show.</summary>
    public void OnPressLeagueRanking()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        PlayerDataManager.isPressedByLeaguRankButton = true;
        player.NetworkLeagueResult(player.CheckAndOpenLeagueResultPopup);
    }

    /// <summary>The season event icons show while an event runs, in its looks: Valentine (4), the common events (5 to 9), Black Friday (1), Christmas (2).</summary>
    void RefreshSeasonEventIcons()
    {
        int season = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
        bool isCommon = season >= 5 && season <= 9;
        iconEventSpin.gameObject.SetActive(season == SeasonEventData.ValentineEvent || isCommon);
        if (iconEventSpin.gameObject.activeSelf)
        {
            iconEventSpin.Refresh(isCommon ? LobbyIconSeasonEventSpinType.CommonSeasonal : LobbyIconSeasonEventSpinType.Valentine);
        }
        iconSeasonEventPack.gameObject.SetActive(season >= 1);
        if (iconSeasonEventPack.gameObject.activeSelf)
        {
            iconSeasonEventPack.Refresh(isCommon ? LobbyIconSeasonEventPackType.CommonSeasonal : season == (int)ServerTableIndex.Christmas ? LobbyIconSeasonEventPackType.Christmas : season == (int)ServerTableIndex.BlackFriday ? LobbyIconSeasonEventPackType.BlackFriday : LobbyIconSeasonEventPackType.None);
        }
    }

    /// <summary>
    /// The balls show the levels of the page that holds the current level (as GetLevelBall wraps
    /// them), with the stars the player has on each; the levels past the current one are locked.
    /// </summary>
    void RefreshLevelBalls()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        int firstGid = (player.CurrentLevelNo - 1) / levelBalls.Length * levelBalls.Length + 1;
        for (int i = 0; i < levelBalls.Length; i++)
        {
            int gid = firstGid + i;
            levelBalls[i].SetLevelBall(gid, player.GetLevelStarPoint(gid), gid > player.CurrentLevelNo);
        }
    }

    public void PressCurrentLevelball()
    {
        UILevelBallButton ball = GetLevelBall((MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) % levelBalls.Length);
        ball.gid = MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo;
        ball.OnPressButton();
    }

    /// <summary>Scrolls the map so that the ball of the level is in the middle.</summary>
    public void MapScrollToLevelBallPosition(float duration, int level)
    {
        float y = -GetLevelBall((level - 1) % levelBalls.Length).transform.localPosition.y;
        MapContent.DOLocalMove(new Vector3(MapContent.localPosition.x, y, 0), duration);
    }

    /// <summary>After a level's first clear the map moves on to the newly opened ball, then the effect ends.</summary>
    IEnumerator ProcessStageClearEffect()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        MapScrollToLevelBallPosition(1f, player.CurrentLevelNo);
        yield return new WaitForSeconds(1f);
        EndProcessStageClearEffect(player.CurrentEpisode);
    }

    /// <summary>The stage clear effect of an episode has played; the lobby goes on.</summary>
    public void EndProcessStageClearEffect(int episode)
    {
        WaitStageClearLobbyEffect = false;
    }

    /// <summary>Puts a new lovely friend's profile on the map, once.</summary>
    public void AddLovelyFriendProfile(PacketDataFriend friend)
    {
        if (lovelyFriendProfiles.Contains(friend.uid))
        {
            return;
        }
        lovelyFriendProfiles.Add(friend.uid);
        GameObject frame = Instantiate(PrefabProfileFrame, MapContent);
        frame.GetComponent<UILobbyProfileFrame>().SetData_LovelyFriend(friend, lovelyFriendProfiles.Count - 1);
    }
}
