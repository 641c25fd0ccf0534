/*
 * Lays out one progress slot per quest user data entry in a row, reusing the template object for
 * the first entry and cloning it for the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestProgressNotice : MonoBehaviour
{
	public GameObject ObjBaseItem;

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < MonoSingleton<QuestManager>.Instance.m_QuestUserData.Count; i++) {
			GameObject objSlot = ObjBaseItem;

			if (i > 0) {
				objSlot = Instantiate (ObjBaseItem);
				objSlot.transform.SetParent (ObjBaseItem.transform.parent, false);
				// Clones are spaced 183 units apart on x at the template's y, so entry i = 2 sits
				// 366 units right of the template.
				objSlot.transform.localPosition = new Vector2 (ObjBaseItem.transform.localPosition.x + (183 * i), ObjBaseItem.transform.localPosition.y);
			}
			objSlot.GetComponent<ItemsQuestProgressList> ().SetItem (i);
		}
	}
}
