/*
 * Plays a timed reveal each time the tip popup is enabled: everything is hidden, then each quest
 * object and its arrow appear in turn, and the text and OK button come last.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PopupQuestTip : Popup
{
	public GameObject desc, buttonOk;

	public GameObject[] QuestObj = new GameObject[numOfObj];
	public GameObject[] ArrowObj = new GameObject[numOfObj];
	static int numOfObj = 3;

	public override void OnEnable ()
	{
		base.OnEnable ();
		StartCoroutine (processEffect ());
	}

	IEnumerator processEffect()
	{
		desc.SetActive (false);
		buttonOk.SetActive (false);

		for(int i=0; i<numOfObj; i++)
		{
			QuestObj [i].SetActive (false);
			ArrowObj [i].SetActive (false);
		}

		// Each step waits 0.5 s then 0.35 s, so with three objects the OK button appears after
		// 3.05 s.
		for(int i=0; i<numOfObj; i++)
		{
			yield return new WaitForSeconds (0.5f);
			QuestObj [i].SetActive (true);
			yield return new WaitForSeconds (0.35f);
			ArrowObj [i].SetActive (true);
		}

		yield return new WaitForSeconds (0.5f);

		desc.SetActive (true);
		buttonOk.SetActive (true);

	}
}
