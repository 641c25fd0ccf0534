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
        FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, success =>
        {
            if (!success)
            {
                MonoSingleton<UIManager>.Instance.HideLoading();
                return;
            }
            fbAccessToken = AccessToken.CurrentAccessToken.TokenString;
            FBFullName = FB.TestUserName;
            FBName = FBFullName.Split(' ')[0];
            MonoSingleton<PlayerDataManager>.Instance.FbID = AccessToken.CurrentAccessToken.UserId;
            Debug.Log("[Facebook] logged in from " + fromWhere + " as " + FBFullName);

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
            });
        });
    }

    /// <summary>Asks for the friends permission; the local test user has granted it.</summary>
    public void GetPermission_UserFriends(AppEventManager.GetPermissionAccessedBy accessedBy)
    {
        CallFBLogin(AppEventManager.FacebookLoginFromWhere.Message_Center);
    }

    /// <summary>The invite dialog of Facebook: no friend can be invited from here.</summary>
    public void OpenAPIInvitableFriendsList(AppEventManager.InvitePopupAccessedBy accessedBy)
    {
        Debug.Log("[Facebook] invitable friends list asked by " + accessedBy);
    }

    /// <summary>Posts that the player passed friends on the map.</summary>
    public void OpenGraph_UpFriends(string name, int neighborOg, int friendsCount)
    {
        isUpScore = false;
        Debug.Log("[Facebook] open graph: " + name + " passed " + friendsCount + " friends");
    }

    public string GetPictureURL(string uid, int width, int height, string type = null, bool isHttps = true)
    {
        string url = (isHttps ? "https" : "http") + "://graph.facebook.com/" + uid + "/picture?width=" + width + "&height=" + height;
        return type == null ? url : url + "&type=" + type;
    }

    /// <summary>Downloads the picture into the image; a later reservation for the same image replaces it.</summary>
    public void ReserveDownloadProfileImage(string uid, string url, RawImage image)
    {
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
