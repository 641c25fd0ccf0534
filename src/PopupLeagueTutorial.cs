/*
 * Plays an intro each time the popup is enabled: three gameplay images, each followed by its
 * arrow, then both descriptions and the OK button. OnClick closes the popup.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupLeagueTutorial : Popup
{
	public GameObject arrow1;

	public GameObject arrow2;

	public GameObject arrow3;

	public GameObject gameplay1;

	public GameObject gameplay2;

	public GameObject gameplay3;

	public GameObject desc;

	public GameObject buttonOk;

	public GameObject desc2;

	public override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(processTutorialEffect());
	}

	private IEnumerator processTutorialEffect()
	{
		arrow1.SetActive(false);
		arrow2.SetActive(false);
		arrow3.SetActive(false);
		gameplay1.SetActive(false);
		gameplay2.SetActive(false);
		gameplay3.SetActive(false);
		desc.SetActive(false);
		desc2.SetActive(false);
		buttonOk.SetActive(false);
		// Each image waits 0.5 s and each arrow 0.35 s, with a final 0.5 s before the text. The
		// whole sequence takes 3.05 seconds before the OK button appears.
		yield return new WaitForSeconds(0.5f);
		gameplay1.SetActive(true);
		yield return new WaitForSeconds(0.35f);
		arrow1.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		gameplay2.SetActive(true);
		yield return new WaitForSeconds(0.35f);
		arrow2.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		gameplay3.SetActive(true);
		yield return new WaitForSeconds(0.35f);
		arrow3.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		desc.SetActive(true);
		desc2.SetActive(true);
		buttonOk.SetActive(true);
	}

	public void OnClick()
	{
		OnEventClose();
	}
}
