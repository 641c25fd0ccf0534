using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The common message popup: a title and a description, each from a language key or a plain
/// string, with OK, negative and close buttons. PopupManager.Open hands it the yes and no
/// callbacks; OK runs the yes callback and negative the no callback, and both close it.
/// </summary>
public class PopupCombination : Popup
{
    public string keyTextTitle;
    public string keyTextDesc;
    public Text TextTitle;
    public Text TextDesc;
    public GameObject ButtonClose;

    [NonSerialized] public string strTitle;
    [NonSerialized] public string strDesc;
    [NonSerialized] public bool showCloseButton = true;
    [NonSerialized] public Action yesEvent;
    [NonSerialized] public Action noEvent;

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Start()
    {
        base.Start();
        SetText(TextTitle, keyTextTitle, strTitle);
        SetText(TextDesc, keyTextDesc, strDesc);
        if (ButtonClose)
        {
            ButtonClose.SetActive(showCloseButton);
        }
    }

    /// <summary>A plain string set by the opener wins over the key the popup carries.</summary>
    void SetText(Text text, string key, string plain)
    {
        if (!text)
        {
            return;
        }
        if (!string.IsNullOrEmpty(plain))
        {
            text.text = plain;
        }
        else if (!string.IsNullOrEmpty(key))
        {
            MonoSingleton<ServerDataTable>.Instance.SetLangValue(text, key);
        }
    }

    public virtual void OnEventOK()
    {
        Action callback = yesEvent;
        MonoSingleton<PopupManager>.Instance.Close(this);
        if (callback != null)
        {
            callback();
        }
    }

    public virtual void OnEventNegative()
    {
        Action callback = noEvent;
        MonoSingleton<PopupManager>.Instance.Close(this);
        if (callback != null)
        {
            callback();
        }
    }

    public override void OnEventClose()
    {
        base.OnEventClose();
    }
}
