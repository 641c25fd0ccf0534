/*
 * A Popup subclass with no members, opened when a claim reply has no notification URL.
 */
using UnityEngine;

public class PopupAmazonRewardFail : Popup {
}
