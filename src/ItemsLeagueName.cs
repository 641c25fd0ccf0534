/*
 * Fills one league standings row with the name, formatted score, rank, a rank frame and a profile
 * picture. Like ItemsFriendRanking, it resets the row, cancels any pending picture download and
 * then chooses a picture source. It has no background tint and checks only the player's Facebook
 * ID and friends with a stored profile URL. Rows without a user ID get a dummy texture chosen by
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsLeagueName : MonoBehaviour {
    private Texture defaultProfile;
    public GameObject highlight;
    public Texture[] imageDummyFriendsProfile = new Texture[3];
    public GameObject[] ObjsUserProfileFrame = new GameObject[4];
    public RawImage imageProfile;
    public Text TextName;
    public Text TextRank;
    public Text TextScore;

    void Awake() {
        defaultProfile = imageProfile.texture;
    }

    public void SetItem(int rank, string userID, string name, int score)
    {
        // The picture is reset first because rows are reused, and any case below that finds no
        // picture keeps this default.
        imageProfile.texture = defaultProfile;
        if(highlight != null)
            highlight.SetActive(false);
        TextName.text = name;
        TextScore.text = Utils.GetCurrencyNumberString(score);
        TextRank.text = rank.ToString();
        // Ranks 1 to 3 show only the frame at that index, so rank 3 shows frame 3; higher ranks
        // show only frame 0.
        if (rank <= 3) {
            ObjsUserProfileFrame[0].SetActive(false);
            for (int i = 1; i < ObjsUserProfileFrame.Length; i++) {
                if (rank == i)
                    ObjsUserProfileFrame[i].SetActive(true);
                else
                    ObjsUserProfileFrame[i].SetActive(false);
            }
        }
        else {
            ObjsUserProfileFrame[0].SetActive(true);
            for (int i = 1; i < ObjsUserProfileFrame.Length; i++) {
                ObjsUserProfileFrame[i].SetActive(false);
            }
        }
        MonoSingleton<FacebookManager>.Instance.CancelReserveDownloadProfileImage(imageProfile);
        if (userID != null) {
            // The ID is matched against FbID without checking login state, so the highlight
            // follows whatever ID PlayerDataManager holds.
            if (string.Equals(userID, MonoSingleton<PlayerDataManager>.Instance.FbID) == true) { // 아이디가 로그인한 아이디와 같다면
                MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, MonoSingleton<FacebookManager>.Instance.GetPictureURL(userID, 46, 46, null, true), imageProfile);
                if (highlight != null)
                    highlight.SetActive(true);
            }
            else if (MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(userID) == true
            && string.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(userID)) == false) // 딕셔너리에 존재하고, 그 값의 URL이 비어있지 않다면
                MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(userID, MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(userID), imageProfile);
        }
        else
            FindImageDummyFriendsProfile(name);
    }

    /// <summary>
    /// Pete, Andrew and Oris get dummy textures 0, 1 and 2, and any other name gets the default
    /// picture.
    /// </summary>
    void FindImageDummyFriendsProfile(string name) {
        switch(name) {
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
