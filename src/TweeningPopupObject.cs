/*
 * Serializable pairing of a GameObject with tween delay and duration values.
 */
using UnityEngine;

[System.Serializable]
public class TweeningPopupObject
{
    public GameObject obj;
    public float delay = 0.25f;
    public float duration = 0.26f;
}
