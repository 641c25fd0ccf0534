/*
 * Fills one row of a friend ranking list with the name, formatted score, rank, a rank frame and a
 * profile picture. SetItem first resets the row to its defaults, then chooses where the picture
 * comes from. It checks, in order, the logged-in player's Facebook ID, the player's own uid when
 * not logged in, a friend with a stored profile URL, and the lovely friend list. Downloads go
 * through FacebookManager's reserve and cancel calls, and rows without a user ID get a dummy
 * texture chosen by name.
 */
using UnityEngine;
using UnityEngine.UI;



public class ItemsFriendRanking : MonoBehaviour {
    private Texture defaultProfile;
    public GameObject highlight;
    public Texture playerProfileTexture;
    public Texture[] imageDummyFriendsProfile = new Texture[3];
    public RawImage imageProfile;
    public Text TextName;
    public Text TextRank;
    public Text TextScore;
    public Image bgImage;
    public Color pinkColor;
    public GameObject[] ObjsUserProfileFrame = new GameObject[4];
    void Awake() {
        // The texture set on the RawImage before SetItem runs is kept as the fallback picture; no
        // later code reassigns this field.
        defaultProfile = imageProfile.texture;
    }
    public void SetItem(int rank, string userID, string name, int score) {
        // Rows are refilled in place, so the picture, highlight and background are reset before
        // the branches below set them again.
        imageProfile.texture = defaultProfile;
        if(highlight != null)
            highlight.SetActive(false);
        TextName.text = name;
        TextScore.text = Utils.GetCurrencyNumberString(score);
        TextRank.text = rank.ToString();
        if(bgImage != null)     // 공용 UI라서
            bgImage.color = new Color(0, 0, 0, 0f);
        // Ranks 1 to 3 turn on the frame at the same index and hide frame 0, so rank 2 shows only
        // frame 2. Any higher rank shows only frame 0.
        if(rank <= 3) {
            ObjsUserProfileFrame[0].SetActive(false);
            for(int i = 1; i < ObjsUserProfileFrame.Length; i++) {
                if(rank == i)
                    ObjsUserProfileFrame[i].SetActive(true);
                else
                    ObjsUserProfileFrame[i].SetActive(false);
            }
        }
        else {
            ObjsUserProfileFrame[0].SetActive(true);
            for(int i = 1; i < ObjsUserProfileFrame.Length; i++) {
                ObjsUserProfileFrame[i].SetActive(false);
            }
        }
        // Drops any download still reserved for this image before a new picture source is chosen.
        MonoSingleton<FacebookManager>.Instance.CancelReserveDownloadProfileImage(imageProfile);

        // If no branch below matches, the row keeps the default picture set at the top.
        if (userID != null) {
            if (MonoSingleton<FacebookManager>.Instance.IsLogin == true
             && string.Equals(userID, MonoSingleton<PlayerDataManager>.Instance.FbID) == true) { // 아이디가 로그인한 아이디와 같다면
                if (bgImage != null)     // 공용 UI라서
                    bgImage.color = Color.white;
                MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, MonoSingleton<FacebookManager>.Instance.GetPictureURL(userID, 46, 46, null, true), imageProfile);
                if(highlight != null)
                    highlight.SetActive(true);
            }
            else if (MonoSingleton<FacebookManager>.Instance.IsLogin == false
                && string.Equals(userID, MonoSingleton<PlayerDataManager>.Instance.myInfo.uid) == true) {  // 로그인하지 않았고, 아이디가 내 아이디와 같다면
                if (bgImage != null)     // 공용 UI라서
                    bgImage.color = Color.white;
                imageProfile.texture = playerProfileTexture;
                if (highlight != null)
                    highlight.SetActive(true);
            }
            else if (MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(userID) == true
            && string.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(userID)) == false) // 딕셔너리에 존재하고, 그 값의 URL이 비어있지 않다면
                MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(userID), imageProfile);
            else if (MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.ContainsKey(userID) == true)
            {
                // 페이스북 (ID란)
                if (MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[userID].login_type == 1) {
                    MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, MonoSingleton<FacebookManager>.Instance.GetPictureURL(userID, 46, 46, null, true), imageProfile);
                }
                // 기기 번호 (Account란)
                else {
                    PacketDataFriend packetFriendData = MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[userID];
                    // Friends who are not on Facebook get a built-in picture picked by name_no
                    // modulo 9, so a name_no of 20 selects profileUser[2].
                    int nDataLength = packetFriendData.name_no % 9;
                    imageProfile.texture = MonoSingleton<UIManager>.Instance.profileUser[nDataLength].texture; // 옵젝 번호
                }
            }
        }
        else
            FindImageDummyFriendsProfile(name);
    }

    /// <summary>
    /// Only the names Pete, Andrew and Oris map to the three dummy textures; any other name falls
    /// back to the default picture.
    /// </summary>
    private void FindImageDummyFriendsProfile(string name) {
        switch (name) {
            case "Pete":
                imageProfile.texture = imageDummyFriendsProfile[0];
                break;
            case "Andrew":
                imageProfile.texture = imageDummyFriendsProfile[1];
                break;
            case "Oris":
                imageProfile.texture = imageDummyFriendsProfile[2];
                break;
            default:
                imageProfile.texture = defaultProfile;
                break;
        }
    }
}
