/*
 * Fills one row of a league ranking list and handles its send-life button. SetItem sets the rank,
 * name, star points, a coin reward badge, the rank frame and the profile picture. It first resets
 * state left from earlier use, so the same row can be shown again for another user. The picture
 * comes from a Facebook download for Facebook users, the player's own picture for the local user,
 * or a built-in picture picked by the numeric user ID. OnPressSendLifeButton sends a life gift to
 * the stored uid, and its callback records the send unless the reply is "fail".
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsLeagueRanking : MonoBehaviour
{
    public Image bgImage;
    private Texture defaultProfile;
    public RawImage imageProfile;
    public GameObject Img_Check;
    [HideInInspector]
    public int ranking;
    public Text starPoint;
    public Text TextName;
    public Text TextRankNo;
    [HideInInspector]
    public string uid;

    public GameObject itemReward_1;
    public Text itemRewardText_1;

    public GameObject[] ObjsUserProfileFrame = new GameObject[4];
    public GameObject friendUpArrow;

    private Color bgYellow = new Color(255 / 255f, 255 / 255f, 93 / 255f, 255 / 255f);

    private void Awake()
    {
        // The texture set in the inspector is kept as a fallback, so each SetItem call can clear a
        // picture left from an earlier user.
        defaultProfile = imageProfile.texture;
    }
    public void SetItem(int rank, string userID, string name, int star_point, ServerItemIndex rewardType_1, int rewardCount_1, int isFbLogin)
    {
        ranking = rank;
        imageProfile.texture = defaultProfile;
        uid = userID;
        TextRankNo.text = rank.ToString();

        // Rows whose rank is at or below the league rising condition show the up arrow.
        if (rank <= MonoSingleton<PlayerDataManager>.Instance.leagueRisingCondition)
        {
            friendUpArrow.SetActive(true);
        }
        else
        {
            friendUpArrow.SetActive(false);
        }

        // The reward object shows coins only; a reused row hides it for any other reward.
        if (rewardType_1 == ServerItemIndex.Coin)
        {
            if (rewardCount_1 == 0)
            {
                itemReward_1.SetActive(false);
            }
            else
            {
                itemReward_1.SetActive(true);
                itemRewardText_1.text = "X" + rewardCount_1;
            }
        }
        else
        {
            itemReward_1.SetActive(false);
        }

        // Frame slot 0 is the generic frame, and slots 1 to 3 match ranks 1 to 3, so rank 2 turns
        // on only slot 2; a rank of 0 or below hides every frame.
        if (rank <= 3)
        {
            ObjsUserProfileFrame[0].SetActive(false);
            for (int i = 1; i < ObjsUserProfileFrame.Length; i++)
            {
                if (rank == i)
                {
                    ObjsUserProfileFrame[i].SetActive(true);
                }
                else
                {
                    ObjsUserProfileFrame[i].SetActive(false);
                }
            }
        }
        else
        {
            ObjsUserProfileFrame[0].SetActive(true);
            for (int i = 1; i < ObjsUserProfileFrame.Length; i++)
            {
                ObjsUserProfileFrame[i].SetActive(false);
            }
        }
        TextName.text = name;
        starPoint.text = star_point.ToString();

        // The background is reset on each call, and only the local player's row turns yellow.
        bgImage.color = Color.white;

        // Fb login
        if (isFbLogin == 1)
        {
            if (MonoSingleton<PlayerDataManager>.Instance.myInfo.uid == userID)
            {
                bgImage.color = bgYellow;
            }
            MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, MonoSingleton<FacebookManager>.Instance.GetPictureURL(userID, 46, 46, null, true), imageProfile);
        }
        // Not fb login
        else
        {
            if (MonoSingleton<PlayerDataManager>.Instance.myInfo.uid == userID)
            {
                imageProfile.texture = MonoSingleton<UIManager>.Instance.profilePlayer.texture;
                bgImage.color = bgYellow;
            }
            else if (int.Parse(userID) <= 9)
            {
                int user = int.Parse(userID) - 1;
                if (user >= 0 && user < MonoSingleton<UIManager>.Instance.profileUser.Length)
                    imageProfile.texture = MonoSingleton<UIManager>.Instance.profileUser[user].texture;
            }
            else
            {
                // IDs above 9 wrap with modulo 9, so ID 23 uses index 5.
                int user = int.Parse(userID) % 9;
                imageProfile.texture = MonoSingleton<UIManager>.Instance.profileUser[user].texture;
            }
        }
    }

    public void OnPressSendLifeButton()
    {
        // Tags the send as coming from the friends ranking screen before the request is made.
        AppEventManager.m_TempBox.sendLifeAccessedBy = AppEventManager.LifeAccessedBy.Friends_Ranking_UI;

        MonoSingleton<UIManager>.Instance.ShowLoading();
        NetRequestGiftSend.Request(uid, "send", "rlife", OnNetworkCompleteSendLife);
    }

    void OnNetworkCompleteSendLife(ResPacketGiftSend res)
    {
        // The loading overlay is hidden before the result check, so it also closes when the send
        // fails.
        MonoSingleton<UIManager>.Instance.HideLoading();
        if (res.m_GIFT_SEND.result == "fail")
        {
            return;
        }

        // Only friends already in dicFriendsInfo are updated, and setting rlife_send_time to 1
        // marks the life as sent.
        if (MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(uid))
            MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo[uid].rlife_send_time = 1;

        MonoSingleton<AppEventManager>.Instance.SendAppEventLifeSendSent(1, 1, -1);
    }
}
