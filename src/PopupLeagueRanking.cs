/*
 * Shows the player's league leaderboard: the league name, neighbouring trophies, the remaining
 * time, and a scrolling list of members ranked by cookie count with their rewards. Start calls
 * InitLeague, which clears the view, shows a spinner and requests league info when the network is
 * verified. WaitNetworkLeagueInfo copies the reply into PlayerDataManager and allUsers. InitItems
 * then sorts the list, assigns rewards, finds the player's rank, builds up to 12 rows and passes
 * them to DynamicScrollRect, which calls GetReplaceObject to refill rows while scrolling. Update
 * keeps a pinned copy of the player's row visible whenever their own list row is not on screen
 * above it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorteria.UnityEngine.UI.Ext;
using DG.Tweening;
using ServerConstDef;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class PopupLeagueRanking : Popup, IEventDynamicScrollRect
{
    public DynamicScrollRect dynamicScrollRect;

    public GameObject guestLoginUI;

    public float ItemSize;

    public float ItemSpacing;

    public ItemsLeagueRanking MyBottomRankingInfo;

    /// <summary>
    /// The scroll row currently showing the player, or null when no row does. GetReplaceObject and
    /// InitItems set it, and Update reads it.
    /// </summary>
    private ItemsLeagueRanking myRankingItems;

    private GameObject objLoading;

    public GameObject PrefabItemsFriendRanking;

    public ViewLeagueList viewLeagueList;

    private readonly List<LeagueRankingInfo> allUsers = new List<LeagueRankingInfo>();

    /// <summary>
    /// The player's 1-based rank in the sorted list.
    /// </summary>
    private int myRanking = 1;

    private int leagueId = 1;

    public Text leagueNameText;

    public GameObject trophyPrev;

    public GameObject trophyCur;

    public GameObject trophyNext;

    public GameObject[] trophyPrevIcon;

    public GameObject[] trophyCurIcon;

    public GameObject[] trophyNextIcon;

    private const int maxLeagueIndex = 7;

    public Text leagueTimeText;

    public GameObject content;

    public GameObject leagueScorePassPrefab;

    public GameObject leagueScorePassBgPrefab;

    /// <summary>
    /// Static, so it is shared by every instance. It makes late server replies and list building do
    /// nothing once the popup is disabled.
    /// </summary>
    private static bool isDisable = false;

    public GameObject GetReplaceObject(GameObject replaceObj, int index)
    {
        ItemsLeagueRanking rankingItem = replaceObj.GetComponent<ItemsLeagueRanking>();
        // A recycled row that showed the player may now show someone else, so the reference is
        // cleared first. It is set again only if the new index is the player's.
        if (allUsers[index].uid == MonoSingleton<PlayerDataManager>.Instance.myInfo.uid)
        {
            myRankingItems = null;
        }
        // The index is 0-based, so the displayed ranking is index + 1.
        rankingItem.SetItem(index + 1, allUsers[index].uid, allUsers[index].name, allUsers[index].cookie, allUsers[index].rewardType_1, allUsers[index].rewardCount_1, allUsers[index].isFbLogin);
        if (allUsers[index].uid == MonoSingleton<PlayerDataManager>.Instance.myInfo.uid)
        {
            myRankingItems = rankingItem;
        }
        return replaceObj;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        isDisable = false;
        InitItems();
        MonoSingleton<UIManager>.Instance.SetCookieCurrencyMenuLayer(true);
        MonoSingleton<UIManager>.Instance.SetButtonAddCookieInteractable(false);
    }

    private void OnDisable()
    {
        isDisable = true;
        dynamicScrollRect.RemoveAllListObjects();
        MonoSingleton<UIManager>.Instance.SetCookieCurrencyMenuLayer(false);
        MonoSingleton<UIManager>.Instance.SetButtonAddCookieInteractable(true);
    }

    public override void Start()
    {
        base.Start();
        InitLeague();
    }

    private void WaitNetworkLeagueInfo(ResPacketLeagueInfo res)
    {
        if (isDisable)
        {
            return;
        }
        if (res != null && !res.IsError() && res.m_LEAGUE_INFO != null && res.m_LEAGUE_INFO.league != null)
        {
            int remainTime = res.m_LEAGUE_INFO.league.info.remain_time;
            // The closing time is the current UTC timestamp plus the remaining seconds; for
            // example, remain_time 3600 puts closing one hour ahead.
            MonoSingleton<PlayerDataManager>.Instance.LeagueClosingTime = Utils.ConvertToTimestamp(DateTime.UtcNow) + remainTime;
            MonoSingleton<PlayerDataManager>.Instance.leagueRisingCondition = res.m_LEAGUE_INFO.league.info.rising_condition;
            MonoSingleton<PlayerDataManager>.Instance.Cookie = res.m_LEAGUE_INFO.league.info.cookie;
            // myinfo is replaced before the loop, so the uid checks below use the reply's uid.
            MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_LEAGUE_INFO.myinfo;
            allUsers.Clear();
            foreach (PacketDataCookies cooky in res.m_LEAGUE_INFO.league.cookies)
            {
                if (cooky != null)
                {
                    LeagueRankingInfo leagueRankingInfo = new LeagueRankingInfo();
                    leagueRankingInfo.uid = cooky.uid;
                    leagueRankingInfo.name = cooky.name;
                    if (MonoSingleton<PlayerDataManager>.Instance.myInfo.uid == cooky.uid)
                    {
                        // The player's own entry is named "Me" when they are not a Facebook login.
                        // An entry whose name is still empty becomes "Me!".
                        if (cooky.is_fb_login == 0)
                        {
                            leagueRankingInfo.name = "Me";
                        }
                        if (leagueRankingInfo.name == string.Empty)
                        {
                            leagueRankingInfo.name = "Me!";
                        }
                    }
                    leagueRankingInfo.isFbLogin = cooky.is_fb_login;
                    leagueRankingInfo.cookie = cooky.cookie;
                    allUsers.Add(leagueRankingInfo);
                }
            }
            // leagueId drives the name, trophy and reward lookups in InitItems.
            leagueId = res.m_LEAGUE_INFO.league.info.lid;
            MonoSingleton<PlayerDataManager>.Instance.CurrentLeague = res.m_LEAGUE_INFO.league.info.lid;
            InitItems();
            if (objLoading)
            {
                objLoading.SetActive(false);
            }
        }
        else if (objLoading)
        {
            // On a failed reply only the spinner is hidden; the existing list and player data stay
            // as they were.
            objLoading.SetActive(false);
        }
    }

    private void ShowRankUpEffect(int beforeRank, int currentRank, string passedUserId, int isPassedUserLogin)
    {
        // Needs a known previous rank, a rise of at least one place and a user found just below
        // the player. For example, a rank of 5 that becomes 3 qualifies.
        if (beforeRank != -1 && beforeRank - currentRank >= 1 && passedUserId != "-1")
        {
            // Scrolls the content so the new rank is in view: rank 3 gives y = 105.
            content.transform.localPosition = new Vector3(0f, GetContenPosY(currentRank), 0f);
            GameObject scorePassBg = Object.Instantiate(leagueScorePassBgPrefab);
            scorePassBg.transform.SetParent(base.transform);
            scorePassBg.transform.SetAsLastSibling();
            scorePassBg.transform.localScale = Vector3.one;
            scorePassBg.transform.localPosition = Vector3.zero;
            GameObject scorePass = Object.Instantiate(leagueScorePassPrefab);
            scorePass.transform.SetParent(base.transform);
            scorePass.transform.SetAsLastSibling();
            scorePass.transform.localScale = Vector3.one;
            scorePass.transform.localPosition = Vector3.zero;
            LeagueScorePass leagueScorePass = scorePass.GetComponent<LeagueScorePass>();
            leagueScorePass.SetImage(passedUserId, isPassedUserLogin, beforeRank, currentRank);
            StartCoroutine(processShowRankUpEffect(scorePass, scorePassBg));
        }
    }

    private IEnumerator processShowRankUpEffect(GameObject obj, GameObject bgObj)
    {
        // Both overlays are removed after 2.8 seconds.
        yield return new WaitForSeconds(2.8f);
        Object.Destroy(bgObj);
        Object.Destroy(obj);
    }

    private void Update()
    {
        int leagueRemainTime = MonoSingleton<PlayerDataManager>.Instance.GetLeagueRemainTime();
        if (leagueRemainTime > 0)
        {
            // At zero or less remaining time, the label is cleared instead.
            leagueTimeText.text = Utils.GetTimeFormat(leagueRemainTime);
        }
        else
        {
            leagueTimeText.text = string.Empty;
        }
        if (allUsers.Count <= 0)
        {
            return;
        }
        // No scroll row holds the player. The pin is shown once the first visible row ranks at or
        // above the player, meaning the player lies below the visible window. Once shown, it stays
        // until a row for the player appears.
        if (myRankingItems == null)
        {
            if (MyBottomRankingInfo.gameObject.activeSelf)
            {
                return;
            }
            GameObject firstListItem = dynamicScrollRect.GetFirstListItem();
            if (firstListItem && myRanking >= firstListItem.GetComponent<ItemsLeagueRanking>().ranking)
            {
                MyBottomRankingInfo.gameObject.SetActive(true);
            }
        }
        else if (myRankingItems.uid == MonoSingleton<PlayerDataManager>.Instance.myInfo.uid && myRankingItems.transform.position.y >= MyBottomRankingInfo.transform.position.y)
        {
            if (MyBottomRankingInfo.gameObject.activeSelf)
            {
                MyBottomRankingInfo.gameObject.SetActive(false);
            }
        }
        else if (!MyBottomRankingInfo.gameObject.activeSelf)
        {
            MyBottomRankingInfo.gameObject.SetActive(true);
        }
    }

    public void OnPressButtonInfo()
    {
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueInfo);
    }

    public void OnPressButtonTutorial()
    {
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueTutorial);
    }

    private void InitItems()
    {
        // this == null uses Unity's destroyed-object check. With no members, only the spinner is
        // hidden.
        if (this == null || isDisable || allUsers == null || allUsers.Count <= 0)
        {
            if (objLoading)
            {
                objLoading.SetActive(false);
            }
            return;
        }
        trophyPrev.SetActive(true);
        trophyCur.SetActive(true);
        trophyNext.SetActive(true);
        leagueNameText.gameObject.SetActive(true);
        // Only leagues 1 to 7 get a localized name; other ids keep the previous text.
        if (leagueId >= 1 && leagueId <= maxLeagueIndex)
        {
            MonoSingleton<ServerDataTable>.Instance.SetLangValue(leagueNameText, "League_Name_" + leagueId);
        }
        // Leagues 1 and 2 hide the previous trophy, and leagues 7 and up hide the next one.
        if (leagueId <= 2)
        {
            trophyPrev.SetActive(false);
        }
        if (leagueId >= maxLeagueIndex)
        {
            trophyNext.SetActive(false);
        }
        int curIconIndex = leagueId - 1;
        // The previous index is clamped at 0, so league 1 would still point at icon 0.
        int prevIconIndex = Mathf.Max(0, curIconIndex - 1);
        // For league 3, curIconIndex is 2, so previous is icon 1 and next is icon 3. The next index is
        // capped at 7, so trophyNextIcon needs 8 entries.
        int nextIconIndex = Mathf.Min(maxLeagueIndex, curIconIndex + 1);
        // Icons are switched only for trophies that are active in the hierarchy, which depends on
        // their parents being active too.
        if (trophyPrev.activeInHierarchy)
        {
            for (int i = 0; i < trophyPrevIcon.Length; i++)
            {
                trophyPrevIcon[i].SetActive(false);
            }
            trophyPrevIcon[prevIconIndex].SetActive(true);
        }
        if (trophyCur.activeInHierarchy)
        {
            for (int j = 0; j < trophyCurIcon.Length; j++)
            {
                trophyCurIcon[j].SetActive(false);
            }
            trophyCurIcon[curIconIndex].SetActive(true);
        }
        if (trophyNext.activeInHierarchy)
        {
            for (int k = 0; k < trophyNextIcon.Length; k++)
            {
                trophyNextIcon[k].SetActive(false);
            }
            trophyNextIcon[nextIconIndex].SetActive(true);
        }
        LeagueRankingInfo leagueRankingInfo = new LeagueRankingInfo();
        if (allUsers != null && allUsers.Count > 0)
        {
            // Sorts in descending cookie order. List.Sort is not stable, so members with equal
            // cookies may swap order between refreshes.
            allUsers.Sort(CompareStarPoint);
        }
        List<PacketDataSpecLeagueReward> leagueRewardList = MonoSingleton<ServerDataTable>.Instance.GetLeagueRewardList(leagueId);
        // Read before the loop overwrites leagueRank, so it holds the rank from the previous
        // build.
        int prevRank = MonoSingleton<PlayerDataManager>.Instance.leagueRank;
        string passedUserId = "-1";
        int isPassedUserLogin = 0;
        bool prevRowIsMine = false;
        for (int l = 0; l < allUsers.Count; l++)
        {
            bool hasRewardTier = false;
            if (leagueRewardList != null && leagueRewardList.Count > 0)
            {
                int tier = 0;
                // Picks the first tier in list order whose grade is at least the 1-based rank. For
                // example, grades 1, 3 and 10 with rank 2 pick the grade-3 tier. A member with no
                // cookies stops the search and gets no tier.
                while (tier < leagueRewardList.Count)
                {
                    if (l + 1 <= leagueRewardList[tier].grade)
                    {
                        if (allUsers[l].cookie <= 0)
                        {
                            break;
                        }
                        allUsers[l].rewardType_1 = (ServerItemIndex)leagueRewardList[tier].reward_kind_1;
                        allUsers[l].rewardCount_1 = leagueRewardList[tier].reward_count_1;
                        hasRewardTier = true;
                        break;
                    }
                    tier++;
                }
            }
            // prevRowIsMine is set on the player's own row, so the row after it, the player just passed, is
            // recorded here.
            if (prevRowIsMine)
            {
                passedUserId = allUsers[l].uid;
                isPassedUserLogin = allUsers[l].isFbLogin;
                prevRowIsMine = false;
            }
            if (!hasRewardTier)
            {
                // A member without a tier shows 0 coins.
                allUsers[l].rewardType_1 = ServerItemIndex.Coin;
                allUsers[l].rewardCount_1 = 0;
            }
            // If the player is last in the list, no row follows them and passedUserId stays "-1".
            if (allUsers[l].uid != MonoSingleton<PlayerDataManager>.Instance.myInfo.uid)
            {
                continue;
            }
            myRanking = l + 1;
            MonoSingleton<PlayerDataManager>.Instance.leagueRank = myRanking;
            leagueRankingInfo = allUsers[l];
            prevRowIsMine = true;
        }
        // Cleared so that only a row built below, or a later GetReplaceObject call, can claim the
        // player.
        myRankingItems = null;
        if (leagueRankingInfo.uid != null)
        {
            // A uid of null means the player was not found in the list, so the pin is hidden.
            MyBottomRankingInfo.SetItem(myRanking, leagueRankingInfo.uid, leagueRankingInfo.name, leagueRankingInfo.cookie, leagueRankingInfo.rewardType_1, leagueRankingInfo.rewardCount_1, leagueRankingInfo.isFbLogin);
        }
        else
        {
            MyBottomRankingInfo.gameObject.SetActive(false);
        }
        // The rank-up effect plays only when the player has at least one cookie.
        if (leagueRankingInfo.cookie > 0)
        {
            ShowRankUpEffect(prevRank, MonoSingleton<PlayerDataManager>.Instance.leagueRank, passedUserId, isPassedUserLogin);
        }
        List<GameObject> list = new List<GameObject>();
        // At most 12 rows are created; DynamicScrollRect reuses them for the full count it is
        // given.
        int pooledRowCount = Mathf.Min(12, allUsers.Count);
        for (int m = 0; m < pooledRowCount; m++)
        {
            GameObject row = Object.Instantiate(PrefabItemsFriendRanking);
            row.transform.SetParent(dynamicScrollRect.content.transform, false);
            row.GetComponent<ItemsLeagueRanking>().SetItem(m + 1, allUsers[m].uid, allUsers[m].name, allUsers[m].cookie, allUsers[m].rewardType_1, allUsers[m].rewardCount_1, allUsers[m].isFbLogin);
            list.Add(row);
            if (leagueRankingInfo.uid != null && allUsers[m].uid == leagueRankingInfo.uid)
            {
                myRankingItems = row.GetComponent<ItemsLeagueRanking>();
            }
        }
        dynamicScrollRect.Init(this, list, allUsers.Count, ItemSize, ItemSpacing);
        if (objLoading)
        {
            objLoading.SetActive(false);
        }
    }

    private float GetContenPosY(int index)
    {
        // Rank 5 gives y = 315. Ranks below 2 give a negative offset.
        return 105 * (index - 2);
    }

    private int CompareStarPoint(LeagueRankingInfo x, LeagueRankingInfo y)
    {
        // The comparison is negated so higher cookie counts sort first.
        return -x.cookie.CompareTo(y.cookie);
    }

    public void InitWhenLogout()
    {
        // After logout the pin is hidden and the guest login panel is shown.
        MyBottomRankingInfo.gameObject.SetActive(false);
        guestLoginUI.SetActive(true);
    }

    public void InitWithoutPermission()
    {
        // Same as logout, but the guest login panel is also hidden.
        MyBottomRankingInfo.gameObject.SetActive(false);
        guestLoginUI.SetActive(false);
    }

    public void OnPressButtonLogin()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
        }
        else
        {
            // The loading overlay is not hidden here.
            MonoSingleton<UIManager>.Instance.ShowLoading();
            MonoSingleton<FacebookManager>.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.Leader_Board__x__Lobby_Popup);
        }
    }

    public void InitLeague()
    {
        trophyPrev.SetActive(false);
        trophyCur.SetActive(false);
        trophyNext.SetActive(false);
        leagueNameText.gameObject.SetActive(false);
        MyBottomRankingInfo.gameObject.SetActive(false);
        guestLoginUI.SetActive(false);
        dynamicScrollRect.RemoveAllListObjects();
        dynamicScrollRect.content.transform.localPosition = Vector3.zero;
        // The spinner is created once and only reactivated on later calls.
        if (objLoading == null)
        {
            objLoading = Object.Instantiate(MonoSingleton<UIManager>.Instance.PrefabLoadingAnimation);
            objLoading.transform.SetParent(base.transform, false);
            objLoading.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            objLoading.transform.localPosition = new Vector3(12f, -7f, 0f);
        }
        else
        {
            objLoading.SetActive(true);
        }
        // Without a verified network no request is sent, and the spinner keeps showing.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            NetRequestLeagueInfo.Request(WaitNetworkLeagueInfo);
        }
    }

    public void OnPressClose()
    {
        // Stores today's date as the last ranking view before closing.
        MonoSingleton<PlayerDataManager>.Instance.SaveLeagueRankingDateToToday();
        OnEventClose();
    }

    /// <summary>
    /// One member row. The reward fields are filled by InitItems, and uid stays null until
    /// assigned.
    /// </summary>
    private class LeagueRankingInfo
    {
        public string name;

        public int cookie;

        public string uid;

        public ServerItemIndex rewardType_1;

        public int rewardCount_1;

        public int isFbLogin;
    }
}
