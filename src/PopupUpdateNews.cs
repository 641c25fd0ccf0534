/*
 * Shows an update notice whose buttons depend on the update type and whose body is release-note
 * text taken from a store page. SetPopup starts the download coroutine and shows the button for
 * the given type. ProcessGettingNews fills TextNews once the page loads, or closes the popup on a
 * network error. OnPressButtonUpdate opens the store page for the running platform and, on
 * Android, for the store market set in GlobalSetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
/**
 *	업데이트 공지 팝업
 */
 /// <summary>
 /// 팝업 업데이트 뉴스.
 /// </summary>
public class PopupUpdateNews : PopupCombination
{
	private bool storeVersionReady;

	public Text		TextNews;
	public GameObject BtnThisIsNewVersion;
	public GameObject BtnForceUpdate;
	public GameObject BtnRecommendUpdate;

	public static readonly string appBundleId = "com.dorteria.sr";

	public void SetPopup( UpdateType type )
	{
		StartCoroutine( ProcessGettingNews() );

		// All three buttons are hidden first, so exactly one stays visible for a listed type and
		// none for any other value.
		BtnThisIsNewVersion.SetActive( false );
		BtnForceUpdate.SetActive( false );
		BtnRecommendUpdate.SetActive( false );
		switch( type )
		{
			case UpdateType.ThisIsNewVersion :
				BtnThisIsNewVersion.SetActive( true );
				break;
			case UpdateType.ForceUpdate :
				// A forced update also clears the inherited showCloseButton flag.
				showCloseButton = false;
				BtnForceUpdate.SetActive( true );
				break;
			case UpdateType.RecommendUpdate :
				BtnRecommendUpdate.SetActive( true );
				break;
		}
	}

	/// <summary>
	/// Group 1 captures the shortest text between the recent-change tag's end and the first closing
	/// div that follows.
	/// </summary>
	readonly string AndroidRegex = "recent-change\">(.*?)</div>";
	readonly string AndroidUrl = "https://play.google.com/store/apps/details?id=";

	readonly string iOSRegex = "\"releaseNotes\":\"(.*?)\",";
	readonly string iOSUrl = "https://itunes.apple.com/lookup?bundleId=";

	public IEnumerator ProcessGettingNews()
	{
		string News = string.Empty;

		string url = string.Empty;
		string NewsRegex = string.Empty;

		url = AndroidUrl;
		NewsRegex = AndroidRegex;

		// The bundle id is appended to the store URL as the value of its id parameter.
		var www = new WWW(url + appBundleId);
		yield return www;

		// On any download error the popup closes and no news is shown.
		if (!String.IsNullOrEmpty(www.error))
		{
			OnEventClose();
			yield break;
		}
		var regex = new Regex(NewsRegex);
		var v = regex.Match(www.text);

		if (v.Groups.Count > 1)
		{
	        News = v.Groups[1].ToString();
			// Turns literal backslash-n pairs from the page into real line breaks.
			News = News.Replace("\\n","\n");

			TextNews.text		= News;
		}
    }

	public void OnPressButtonUpdate()
	{
		// Platforms other than iOS and Android, and Android markets not listed here, open nothing.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("https://itunes.apple.com/app/sweet-road/idYOUR_APP_STORE_ID");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			if(GlobalSetting.storeMarket == StoreMarket.GooglePlay)
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.sr");
			}
			else if(GlobalSetting.storeMarket == StoreMarket.AmazonStore)
			{
				Application.OpenURL("amzn://apps/android?p=com.dorteria.sr");
			}
			else if(GlobalSetting.storeMarket == StoreMarket.OneStore)
			{
				Application.OpenURL("http://m.onestore.co.kr/mobilepoc/apps/appsDetail.omp?prodId=YOUR_ONE_STORE_PRODUCT_ID");
			}
		}
	}
}
