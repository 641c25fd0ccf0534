/*
 * Answers dynamic scroll rect replacement requests by returning the given object unchanged.
 */
using Dorteria.UnityEngine.UI.Ext;
using UnityEngine;

public class ViewInviteFriendsList : MonoBehaviour, IEventDynamicScrollRect
{
	public ViewInviteFriendsList()
	{
	}

	public GameObject GetReplaceObject (GameObject replaceObj, int index)
	{  
		return replaceObj;
	}
}
