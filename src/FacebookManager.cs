using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in and the friends' profile pictures. After sign-in the game server links the
/// account (NetRequestFacebookLogin) and the player's data is synced again.
/// </summary>
public class FacebookManager : MonoSingleton<FacebookManager>
{
    public static string fbAccessToken;
    public static string FBName = string.Empty;
    public static string FBFullName = string.Empty;

    public bool isUpScore;

    readonly Dictionary<RawImage, string> reservedDownloads = new Dictionary<RawImage, string>();

    public bool IsLogin
    {
        get { return FB.IsLoggedIn; }
    }

    public void CallFBInit()
    {
        FB.Init(() => MonoSingleton<PlayerDataManager>.Instance.LoadDataAfterFBInitialized());
    }

    public void CallFBLogin(AppEventManager.FacebookLoginFromWhere fromWhere)
    {
        FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, (ILoginResult result) =>
        {
            if (result.Error != null || result.Cancelled)
            {
                MonoSingleton<UIManager>.Instance.HideLoading();
                return;
            }
            fbAccessToken = AccessToken.CurrentAccessToken.TokenString;
            MonoSingleton<PlayerDataManager>.Instance.FbID = AccessToken.CurrentAccessToken.UserId;
            FB.API("/me?fields=id,name,first_name", HttpMethod.GET, me =>
            {
                if (me.Error == null)
                {
                    FB_Friends_Data user = JsonFx.Json.JsonReader.Deserialize<FB_Friends_Data>(me.RawResult);
                    FBFullName = user.name;
                    FBName = user.first_name;
                }
                Debug.Log("[Facebook] logged in from " + fromWhere + " as " + FBFullName);
                LoadFriends(AfterLogin);
            });
        });
    }

    /// <summary>The map tool goes on by itself; the game links the account on the game server and syncs the player again.</summary>
    void AfterLogin()
    {
        SceneMapTool mapTool = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneMapTool;
        if (mapTool)
        {
            mapTool.OnEventFacebookLoginCompleted();
            return;
        }
        NetRequestFacebookLogin.Request(res =>
        {
            if (res != null && !res.IsError())
            {
                MonoSingleton<PlayerDataManager>.Instance.RefreshServerPlayerInfoData();
            }
            else
            {
                MonoSingleton<UIManager>.Instance.HideLoading();
            }
        });
    }

    [System.Serializable]
    class FriendsPage
    {
        public List<FB_Friends_Data> data;
    }

    /// <summary>The player's Facebook friends who play: their ids, names and picture addresses.</summary>
    void LoadFriends(System.Action done)
    {
        FB.API("/me/friends?fields=id,name,first_name,picture", HttpMethod.GET, res =>
        {
            PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
            if (res.Error == null)
            {
                player.InitFriendInfo();
                foreach (FB_Friends_Data friend in JsonFx.Json.JsonReader.Deserialize<FriendsPage>(res.RawResult).data)
                {
                    player.dicFriendsInfo[friend.id] = new PacketDataAppFriend { uid = friend.id, fb_fname = friend.first_name };
                    player.dicFriendName[friend.id] = friend.first_name;
                    player.dicFriendProfileUrl[friend.id] = friend.picture.data.url;
                }
            }
            done();
        });
    }

    /// <summary>Asks for the friends permission, which signing in asks for.</summary>
    public void GetPermission_UserFriends(AppEventManager.GetPermissionAccessedBy accessedBy)
    {
        CallFBLogin(AppEventManager.FacebookLoginFromWhere.Message_Center);
    }

    /// <summary>Facebook's request dialog, inviting the player's friends to the game.</summary>
    public void OpenAPIInvitableFriendsList(AppEventManager.InvitePopupAccessedBy accessedBy)
    {
        FB.AppRequest(MonoSingleton<ServerDataTable>.Instance.GetLangValue("Facebook_Invite_Message"), null, null, null, null, "invite", "", res =>
            Debug.Log("[Facebook] invited from " + accessedBy + ": " + (res.To == null ? "none" : string.Join(",", res.To))));
    }

    /// <summary>Posts (open graph) that the player passed friends on the map.</summary>
    public void OpenGraph_UpFriends(string name, int neighborOg, int friendsCount)
    {
        isUpScore = false;
        FB.API("me/objects/game.level", HttpMethod.POST, res => Debug.Log("[Facebook] open graph: " + name + " passed " + neighborOg + " of " + friendsCount + " friends"),
            new Dictionary<string, string> { { "passed", neighborOg.ToString() } });
    }

    /// <summary>The picture of a Facebook friend as Facebook's friends list gave it (empty when it has none).</summary>
    public string GetPictureURL(string uid, int width, int height, string type = null, bool isHttps = true)
    {
        return MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(uid);
    }

    /// <summary>Downloads the picture into the image (none without an address); a later reservation for the same image replaces it.</summary>
    public void ReserveDownloadProfileImage(string uid, string url, RawImage image)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        reservedDownloads[image] = url;
        StartCoroutine(DownloadProfileImage(url, image));
    }

    public void CancelReserveDownloadProfileImage(RawImage image)
    {
        reservedDownloads.Remove(image);
    }

    IEnumerator DownloadProfileImage(string url, RawImage image)
    {
        WWW www = new WWW(url);
        yield return www;
        string reserved;
        if (image && www.error == null && reservedDownloads.TryGetValue(image, out reserved) && reserved == url)
        {
            image.texture = www.texture;
            reservedDownloads.Remove(image);
        }
    }
}
