using UnityEngine;

/// <summary>The Christmas event's reward box.</summary>
public class PopupChristmasRewardBox : Popup
{
    public GameObject openButton;

    public int boxType;

    public void SetPopupForTutorial(int type)
    {
        boxType = type;
    }

    /// <summary>The tutorial's box opens without a request.</summary>
    public void OnClickOpenForTutorial()
    {
        openButton.SetActive(false);
        OnEventClose();
    }
}
