/*
 * Shows the free coin count for rating and, on claim, plays a two second coin effect before
 * closing and opening the friend invite flow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PopupRatingReward : PopupCombination
{
	public GameObject ObjReward;
	public GameObject PrefabGetCoinEffect;

	public Text textCoin;

	public override void Start()
	{
		base.Start();

		textCoin.text = MonoSingleton<ServerDataTable>.Instance.rateRewardFreeCoin + " Coins!";
	}

	public void OnPressButtonClaim()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		StartCoroutine(ShowGetCoinEffect());
	}

	IEnumerator ShowGetCoinEffect()
	{
		// Input is blocked by turning off the current EventSystem while the effect plays, so the
		// claim cannot be pressed again; it is turned back on before the popup closes.
		EventSystem currentEventSystem = EventSystem.current;
		if(currentEventSystem)
		{
			currentEventSystem.enabled = false;
		}

		GameObject objCoinEffect = GameObject.Instantiate(PrefabGetCoinEffect);
		objCoinEffect.transform.SetParent(ObjReward.transform, false);
		objCoinEffect.transform.localPosition = Vector3.zero;
		SoundSFX.Play(SFXIndex.GetCoin);
		yield return new WaitForSeconds(2.0f);
		Destroy(objCoinEffect);

		if(currentEventSystem)
		{
			currentEventSystem.enabled = true;
		}

		OnEventClose();

		MonoSingleton<UIManager>.Instance.OpenInviteAddressBookInviteFriends();
	}
}
