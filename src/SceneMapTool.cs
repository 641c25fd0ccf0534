/*
 * Map tool scene that initialises Facebook, registers itself with the scene manager and swaps the
 * login button for a profile group once login completes, then refreshes the top menu buttons and
 * loads the profile picture.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using dorteria.sr.maptool;

public class SceneMapTool : SceneClass
{

    public GameObject ObjFacebookLoginButton;
    public GameObject ObjProfileGroup;
    
    public RawImage ProfileImage;
    
    void Start( )
    {
        FacebookManager.Instance.CallFBInit();

        SceneControlManager.Instance.SetFirstMapToolSet(this);

        ObjFacebookLoginButton.SetActive(true);
        ObjProfileGroup.SetActive(false);

        SRDebug.Init();
    }

    public void OnPressFacebookLogin()
    {
        // The loading overlay stays up until OnEventFacebookLoginCompleted hides it.
        UIManager.Instance.ShowLoading();
        FacebookManager.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.ETC);
    }

    public void OnEventFacebookLoginCompleted()
    {
        ObjFacebookLoginButton.SetActive(false);
        ObjProfileGroup.SetActive(true);

        MapToolManager.Instance.topMenu.RefreshSaveAndPlayButtonInteractive();

        StartCoroutine(SetProfileImage());
        
        UIManager.Instance.HideLoading();
    }

    private IEnumerator SetProfileImage()
    {
        var url = new WWW("https://graph.facebook.com/" + AccessToken.CurrentAccessToken.UserId + "/picture?type=normal");
        // Yielding the WWW suspends the coroutine until the download finishes, so the texture is
        // read only after it arrives.
        yield return url;
        ProfileImage.texture = url.texture;
        url.Dispose();
    }
    
}
