/*
 * Serializable record tying a scene object to its layout type and a position-and-scale vector.
 */
using UnityEngine;

[System.Serializable]
public class PopupLayout
{
    public Vector4 posAndScale;
    public GameObject obj;
    public LayoutType type;
}
