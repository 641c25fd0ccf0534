using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the popups and keeps their stack: the last opened is the current one. A
/// popup of a PopupType is an object carrying the class of that name, or of the name its prefab
/// carries; a type with no class of its own opens as a PopupCombination.
/// </summary>
public class PopupManager : MonoSingleton<PopupManager>
{
    public enum BlockingImage
    {
        Darken,
        Black,
        White,
    }

    public Camera PopupCamera;
    public CanvasScaler popupCanvasScaler;

    /// <summary>Types whose prefab carries a class of another name.</summary>
    static readonly Dictionary<PopupType, string> prefabClassNames = new Dictionary<PopupType, string>
    {
        { PopupType.PopupAdRemove, "PopupRemoveAd" },
        { PopupType.PopupEventStepSpinReward, "PopupStepSpinReward" },
        { PopupType.PopupInductFacebookLogin, "PopupFacebookLogin" },
        { PopupType.PopupDorteriaCrossPromotion, "PopupCrossPromotion" },
        { PopupType.PopupTutorialBlockerMessage, "PopupTutorial" },
    };

    readonly List<Popup> stack = new List<Popup>();
    bool backCloseEnabled = true;
    bool currentPopupBlocked;
    public BlockingImage blockingImage = BlockingImage.Darken;

    public Popup CurrentPopup
    {
        get
        {
            stack.RemoveAll(p => p == null);
            return stack.Count > 0 ? stack[stack.Count - 1] : null;
        }
    }

    public PopupType CurrentPopupType
    {
        get
        {
            Popup current = CurrentPopup;
            return current ? current.popupType : PopupType.PopupNone;
        }
    }

    /// <summary>The open popups, the current one last.</summary>
    public IEnumerable<Popup> Popups
    {
        get
        {
            stack.RemoveAll(p => p == null);
            return stack.ToArray();
        }
    }

    /// <summary>
    /// Opens a popup on top of the others. showAnimation scales it in; closeEvent runs when it
    /// closes; yesEvent and noEvent go to a PopupCombination's OK and negative buttons;
    /// lockBackClose keeps the back key and the blocker from closing it; the three blocker flags
    /// choose the image behind it. The popup below is hidden until this one closes, unless
    /// overOtherPopups shows this one over it.
    /// </summary>
    public Popup Open(PopupType type, bool showAnimation = true, Action closeEvent = null, Action yesEvent = null, Action noEvent = null,
        bool lockBackClose = false, bool blackBlocker = false, bool whiteBlocker = false, bool overOtherPopups = false, bool noBlocker = false)
    {
        Type popupClass = GetPopupClass(type);
        GameObject popupObject = new GameObject(type.ToString());
        popupObject.transform.SetParent(transform, false);
        popupObject.SetActive(false);
        Popup popup = (Popup)popupObject.AddComponent(popupClass);
        popup.popupType = type;
        popup.closeEvent = closeEvent;
        if (lockBackClose)
        {
            popup.UseClosingByBlocker = false;
        }
        PopupCombination combination = popup as PopupCombination;
        if (combination)
        {
            combination.yesEvent = yesEvent;
            combination.noEvent = noEvent;
        }
        blockingImage = blackBlocker ? BlockingImage.Black : whiteBlocker ? BlockingImage.White : BlockingImage.Darken;
        popupObject.AddComponent<Image>().enabled = !noBlocker;
        Popup below = CurrentPopup;
        stack.Add(popup);
        if (below && !overOtherPopups)
        {
            below.gameObject.SetActive(false);
        }
        popupObject.SetActive(true);
        if (showAnimation)
        {
            popupObject.transform.localScale = Vector3.one * 0.8f;
            DG.Tweening.TweenSettingsExtensions.SetEase(DG.Tweening.ShortcutExtensions.DOScale(popupObject.transform, 1f, 0.2f), DG.Tweening.Ease.OutBack);
        }
        return popup;
    }

    static Type GetPopupClass(PopupType type)
    {
        string name;
        if (!prefabClassNames.TryGetValue(type, out name))
        {
            name = type.ToString();
        }
        Type popupClass = Type.GetType(name);
        if (popupClass == null || !typeof(Popup).IsAssignableFrom(popupClass))
        {
            popupClass = typeof(PopupCombination);
        }
        return popupClass;
    }

    /// <summary>Opens the common popup with its title and description set as plain strings.</summary>
    public PopupCombination OpenCommonPopup(PopupType type, string title, string desc, Action yesEvent = null, Action noEvent = null, Action closeEvent = null,
        bool showCloseButton = true, bool lockBackClose = false)
    {
        PopupCombination popup = Open(type, true, closeEvent, yesEvent, noEvent, lockBackClose) as PopupCombination;
        if (popup)
        {
            popup.strTitle = title;
            popup.strDesc = desc;
            popup.showCloseButton = showCloseButton;
        }
        return popup;
    }

    public void OpenPopupShopCoin()
    {
        Open(PopupType.PopupShopCoin);
    }

    /// <summary>Takes the popup off the stack, destroys it and runs its close callback.</summary>
    public void Close(Popup popup)
    {
        Close(popup, true, true);
    }

    /// <summary>showBelow shows again the popup that this one hid.</summary>
    void Close(Popup popup, bool callCloseEvent, bool showBelow)
    {
        if (!stack.Remove(popup))
        {
            return;
        }
        Action callback = popup.closeEvent;
        popup.closeEvent = null;
        Destroy(popup.gameObject);
        currentPopupBlocked = false;
        Popup below = CurrentPopup;
        if (showBelow && below && !below.gameObject.activeSelf)
        {
            below.gameObject.SetActive(true);
        }
        if (callCloseEvent && callback != null)
        {
            callback();
        }
    }

    public void CloseAllPopup(bool callCloseEvent = true)
    {
        for (Popup popup = CurrentPopup; popup != null; popup = CurrentPopup)
        {
            Close(popup, callCloseEvent, false);
        }
    }

    /// <summary>The back key closes the current popup, unless it is blocked or back-close is off.</summary>
    public void OnBackKey()
    {
        Popup popup = CurrentPopup;
        if (popup && backCloseEnabled && !currentPopupBlocked && popup.UseClosingByBlocker)
        {
            popup.OnEventClose();
        }
    }

    public void DisableBackCloseEvent()
    {
        backCloseEnabled = false;
    }

    public void EnableBackCloseEvent()
    {
        backCloseEnabled = true;
    }

    public void SetCurrentPopupBlock(bool isBlock)
    {
        currentPopupBlocked = isBlock;
    }

    public void SetImageBackBlockingBlack()
    {
        blockingImage = BlockingImage.Black;
    }

    public void SetImageBackBlockingDarken()
    {
        blockingImage = BlockingImage.Darken;
    }

    public void SetImageBackBlockingWhite()
    {
        blockingImage = BlockingImage.White;
    }

    public float GetPopupScreenWidth()
    {
        return popupCanvasScaler.referenceResolution.y * Screen.width / Screen.height;
    }
}
