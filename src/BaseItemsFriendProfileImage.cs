/*
 * Shows a friend's profile picture in a RawImage, and waits to download it until the item lies
 * inside a fixed visible area. SetItem stops any earlier coroutine and starts SetProfile.
 * SetProfile waits for visibility, fetches the URL with WWW and shows the image only when the
 * download reports no error.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BaseItemsFriendProfileImage: MonoBehaviour {

    static readonly Rect rectVisibleArea = new Rect(-1, -1, 2, 2);		//10.2

    public RawImage ImageProfile;

    public virtual void Start() {
        ImageProfile.gameObject.SetActive(false);
    }
    public virtual void SetItem(FB_Friends_Data fbFriensData) {
        SetItem(fbFriensData.picture.data.url);
    }
    public virtual void SetItem(string profileUrl) {
        // Stopping first keeps a reused item from later showing the picture from its previous URL.
        StopDownloadProfile();
        StartCoroutine(SetProfile(profileUrl));
    }

    public void StopDownloadProfile() {
        ImageProfile.gameObject.SetActive(false);
        StopAllCoroutines();
    }

    public bool IsVisibleArea() {		//10.2 파고드는 리스트 처리
        return rectVisibleArea.Contains(transform.position);
    }
    IEnumerator SetProfile(string url) {
        // A null or empty URL, or a failed download, leaves the image hidden.
        if(string.IsNullOrEmpty(url)) yield break;
        yield return StartCoroutine(Utils.WaitFor(IsVisibleArea, 0.5f));

        WWW www = new WWW(url);
        yield return www;
        if(!string.IsNullOrEmpty(www.error)) yield break;

        ImageProfile.gameObject.SetActive(true);
        ImageProfile.texture = www.texture;
    }
}
