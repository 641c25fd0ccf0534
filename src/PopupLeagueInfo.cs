/*
 * Reveals seven league entries one by one, 0.3 seconds apart, then shows the description and OK
 * button. It then places the player's profile frame inside the entry of their current league. The
 * coroutine restarts each time the popup is enabled, and OnClick closes it.
 */
using System.Collections;
using DG.Tweening;
using ServerConstDef;
using UnityEngine;
using UnityEngine.UI;

public class PopupLeagueInfo : Popup
{
	public GameObject[] leagueObj;

	public GameObject desc;

	public GameObject buttonOk;

	public GameObject profileUserPrefab;

	public override void OnEnable()
	{
		base.OnEnable();
		MonoSingleton<UIManager>.Instance.SetButtonAddCookieInteractable(false);
		StartCoroutine(processEffect());
	}

	private IEnumerator processEffect()
	{
		desc.SetActive(false);
		buttonOk.SetActive(false);
		// Both loops are fixed at 7 entries, so leagueObj needs at least seven elements.
		for (int i = 0; i < 7; i++)
		{
			leagueObj[i].SetActive(false);
		}
		for (int j = 0; j < 7; j++)
		{
			yield return new WaitForSeconds(0.3f);
			leagueObj[j].SetActive(true);
		}
		yield return new WaitForSeconds(0.3f);
		desc.SetActive(true);
		buttonOk.SetActive(true);
		int currentLeagueNum = MonoSingleton<PlayerDataManager>.Instance.CurrentLeague;
		// CurrentLeague is 1-based, so league 3 puts the frame under leagueObj[2]. Values outside
		// 1 to 7 add no frame.
		currentLeagueNum--;
		if (currentLeagueNum >= 0 && currentLeagueNum < 7)
		{
			GameObject insObj = Object.Instantiate(profileUserPrefab);
			insObj.transform.SetParent(leagueObj[currentLeagueNum].transform);
			insObj.transform.SetAsLastSibling();
			insObj.GetComponent<UILobbyProfileFrame>().SetData(MonoSingleton<PlayerDataManager>.Instance.FbID, MonoSingleton<FacebookManager>.Instance.GetPictureURL(MonoSingleton<PlayerDataManager>.Instance.FbID, 57, 57, null, true));
			insObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}
	}

	public void OnClick()
	{
		OnEventClose();
	}
}
