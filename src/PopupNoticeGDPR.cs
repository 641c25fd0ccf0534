/*
 * Popup that sends a GDPR popup app event with false on Start and true on OnDestroy, both with
 * code 2, and opens the policy page from its details button.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class PopupNoticeGDPR : PopupCombination
{
    public ScrollRect scrollRect;
    
    public override void Start()
    {
        base.Start();
        MonoSingleton<AppEventManager>.Instance.SendAppEventMISCGDPRPopup(false, 2);
    }

    void OnDestroy()
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventMISCGDPRPopup(true, 2);
    }
    
    public void OnPressShowDetails()
    {
        Application.OpenURL("http://policy.example/pp.html");
    }
}
