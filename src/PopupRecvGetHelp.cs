/*
 * Popup that only adds a message text to the base Popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupRecvGetHelp : Popup 
{
	public Text TextMessage;
}
