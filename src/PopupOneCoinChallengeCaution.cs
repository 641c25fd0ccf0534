/*
 * Popup subclass with no members of its own; all its behaviour comes from Popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOneCoinChallengeCaution : Popup
{
	public PopupOneCoinChallengeCaution(){}
}
