using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of every popup. PopupManager opens it, keeps it on its stack and closes it; a layout
/// popup registers its parts for each LayoutType with SetLayout and shows one with ChangeLayout.
/// </summary>
public class Popup : MonoBehaviour
{
    public GameObject[] layoutObjects;

    /// <summary>When set, a tap on the blocker behind the popup closes it.</summary>
    public bool UseClosingByBlocker = true;

    public DateTime PopupOpenDateTime;

    [NonSerialized] public PopupType popupType = PopupType.PopupNone;
    [NonSerialized] public Action closeEvent;

    readonly List<PopupLayout> layouts = new List<PopupLayout>();

    public virtual void OnEnable()
    {
        PopupOpenDateTime = DateTime.Now;
    }

    public virtual void Start()
    {
    }

    public virtual void OnEventClose()
    {
        MonoSingleton<PopupManager>.Instance.Close(this);
    }

    /// <summary>Registers an object of the given layout; x and y of posAndScale are its position, z its scale; zero leaves it where it is.</summary>
    protected void SetLayout(LayoutType type, GameObject obj, Vector4 posAndScale)
    {
        layouts.Add(new PopupLayout { type = type, obj = obj, posAndScale = posAndScale });
    }

    /// <summary>Shows the objects registered for the layout, placed as registered, and hides the other layout objects.</summary>
    protected void ChangeLayout(LayoutType type)
    {
        foreach (PopupLayout layout in layouts)
        {
            if (layout.obj)
            {
                layout.obj.SetActive(false);
            }
        }
        foreach (PopupLayout layout in layouts)
        {
            if (layout.type != type || !layout.obj)
            {
                continue;
            }
            layout.obj.SetActive(true);
            if (layout.posAndScale != Vector4.zero)
            {
                layout.obj.transform.localPosition = new Vector3(layout.posAndScale.x, layout.posAndScale.y, 0);
                layout.obj.transform.localScale = new Vector3(layout.posAndScale.z, layout.posAndScale.z, 1);
            }
        }
    }
}
