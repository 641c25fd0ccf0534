/*
 * Makes sure the tutorial manager has a TutorialList, cloning the serialized prefab as its child
 * when none is assigned.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class TutorialManager : MonoSingleton<TutorialManager>
{
	public TutorialList m_tutorialList;
	[SerializeField]
	private GameObject tutorialList;

	public TutorialManager ()
	{
	}

	public override void Awake ()
	{
		base.Awake ();

		// An assigned list skips cloning, so no duplicate list is created.
		if (m_tutorialList == null) {
			GameObject asset = GameObject.Instantiate (tutorialList);
			// Parenting keeps the clone under the manager in the hierarchy.
			asset.transform.SetParent (this.transform);
			m_tutorialList = asset.GetComponent<TutorialList> ();
		}
	}
}
