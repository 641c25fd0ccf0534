using System;
using UnityEngine.UI;

/// <summary>A tutorial message; closing it goes on to the tutorial's next step.</summary>
public class PopupTutorial : Popup
{
    public Text TextDesc;

    Action next;

    public void SetForceTutorialPopup(string messageKey, Action nextStep)
    {
        next = nextStep;
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextDesc, messageKey);
    }

    public override void OnEventClose()
    {
        base.OnEventClose();
        if (next != null)
        {
            next();
        }
    }
}
