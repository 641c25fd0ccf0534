/*
 * Plays a timed, step-by-step reveal of the coin spin tutorial each time the popup is enabled. On
 * confirmation it hands over to the step spin reward popup in tutorial mode and records that the
 * tutorial was shown.
 */
using UnityEngine;
using System.Collections;

public class PopupCoinSpinTutorial : Popup
{
    public GameObject arrow1;
    public GameObject arrow2;
    public GameObject arrow3;

    public GameObject gameplay1;
    public GameObject gameplay2;
    public GameObject gameplay3;

    public GameObject desc;

    public GameObject buttonOk;
    public GameObject effect;

    public override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(processTutorialEffect());
    }

    IEnumerator processTutorialEffect()
    {
        // Everything is hidden first, so enabling the popup again restarts the reveal from a blank
        // screen.
        arrow1.SetActive(false);
        arrow2.SetActive(false);
        arrow3.SetActive(false);
        gameplay1.SetActive(false);
        gameplay2.SetActive(false);
        gameplay3.SetActive(false);
        desc.SetActive(false);
        buttonOk.SetActive(false);
        effect.SetActive(false);

        // Timeline from enable: gameplay1 at 0.5 s, arrow1 at 0.85 s, gameplay2 at 1.35 s, arrow2
        // at 1.7 s, gameplay3 at 2.2 s, arrow3 at 2.55 s, text and OK button at 3.05 s, effect at
        // 3.4 s.
        yield return new WaitForSeconds(0.5f);

        gameplay1.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        arrow1.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        gameplay2.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        arrow2.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        gameplay3.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        arrow3.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        desc.SetActive(true);

        buttonOk.SetActive(true);

        yield return new WaitForSeconds(0.35f);

        effect.SetActive(true);
    }

    public void OnClick()
    {
        MonoSingleton<PopupManager>.Instance.CloseAllPopup();
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupEventStepSpinReward);
        // These statics are set only after Open has returned.
        PopupStepSpinReward.isTutorial = true; // 튜토리얼
            PopupStepSpinReward.tutorialStep = 2;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("StepSpinTutorial", 1);
    }
}
