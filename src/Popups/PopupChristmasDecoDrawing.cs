using UnityEngine;

/// <summary>The Christmas event's decoration draw: Draw reveals a decoration, OK puts it on the tree.</summary>
public class PopupChristmasDecoDrawing : Popup
{
    public GameObject decoImageAfter;
    public GameObject drawButton;
    public GameObject okButton;

    public int decoIndex;

    public void SetPopup(int index)
    {
        decoIndex = index;
        decoImageAfter.SetActive(false);
        okButton.SetActive(false);
    }

    /// <summary>The tutorial's draw: the decoration is shown without a gacha request.</summary>
    public void OnClickDrawForTutorial()
    {
        drawButton.SetActive(false);
        decoImageAfter.SetActive(true);
        okButton.SetActive(true);
    }

    public void OnClickOK()
    {
        OnEventClose();
    }
}
