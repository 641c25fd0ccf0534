/*
 * Shows a tree's growth progress as a slider filled to the share of total water cost already
 * spent, with a marker and a running cost total for each grow step. Setdata reads the step data,
 * sets the fill either animated or at once, and places the markers. ResetGage hides everything and
 * zeroes the slider. The slider and background stay hidden from enable until Setdata gets a tree
 * and a non-negative step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GretelsTreeGage : MonoBehaviour {
    public Slider treeGageSlider;
    public GameObject bgObj;
    public Image[] barObjects;
    public Text[] barScoreTexts;

    private IEnumerator fillGageCoroutine;

    private void OnEnable() {
        treeGageSlider.gameObject.SetActive(false);
        bgObj.gameObject.SetActive(false);
    }

    public void Setdata(TreeObjectSpecData treeObj, int currentStep, bool isPlayGageAnimation) {
        if(treeObj == null) {
            return;
        }

        if(currentStep < 0) {
            return;
        }

        treeGageSlider.gameObject.SetActive(true);
        bgObj.gameObject.SetActive(true);

        int depth3Cost = 0;
        int costMax = 0;
        int score = 0;
        // Steps are read up to MaxGrowStep or the first missing one. Example: costs 10, 20, 30 at
        // step 2 give 30 spent of 60, a fill of 0.5, and bar texts 10, 30 and 60.
        for(int i = 0; i < treeObj.MaxGrowStep; i++) {
            if(treeObj.StepDatas[i] == null) {
                break;
            }

            if(i < currentStep) {
                depth3Cost += treeObj.StepDatas[i].GrowWaterCost;
            }
            costMax += treeObj.StepDatas[i].GrowWaterCost;
            score += treeObj.StepDatas[i].GrowWaterCost;
            barScoreTexts[i].text = score.ToString();
        }
        FillGageStart((float)depth3Cost / costMax, isPlayGageAnimation);

        ResetBarObject();
        int acumulatedCost = 0;

        for(int i = 0; i < treeObj.MaxGrowStep; i++) {
            if(treeObj.StepDatas[i] == null) {
                break;
            }

            acumulatedCost += treeObj.StepDatas[i].GrowWaterCost;
            // The last marker sits at the full end, so its Image is turned off while its object
            // stays active.
            if(costMax == acumulatedCost) {
                barObjects[i].enabled = false;
            }
            else {
                barObjects[i].enabled = true;
            }
            barObjects[i].gameObject.SetActive(true);

            // position
            barObjects[i].transform.localPosition = new Vector3(GetBarPosition((float)acumulatedCost / costMax), 0, 0);
        }
    }

    IEnumerator FillGage(float goalValue) {
        // Each frame moves the value by twice the frame time's share of the remaining gap, so it
        // slows near the goal; once within 0.002 it snaps to the goal.
        while(Mathf.Abs(treeGageSlider.value - goalValue) > 0.002f) {
            treeGageSlider.value = Mathf.Lerp(treeGageSlider.value, goalValue, Time.deltaTime * 2);
            yield return null;
        }

        treeGageSlider.value = goalValue;
        fillGageCoroutine = null;
    }

    private void FillGageStart(float goalValue, bool isAnimation) {
        if(!isAnimation) {
            treeGageSlider.value = goalValue;
            return;
        }

        // The running fill is stopped so a new animated fill replaces the one in progress.
        if(fillGageCoroutine != null) {
            StopCoroutine(fillGageCoroutine);
        }

        fillGageCoroutine = FillGage(goalValue);
        StartCoroutine(fillGageCoroutine);
    }

    /// <summary>
    /// Maps a share from 0 to 1 onto local x from -217 to 207; for example, 0.5 gives -5.
    /// </summary>
    float GetBarPosition(float value) {
        return (value * 424) - 217;
    }

    public void ResetGage() {
        ResetBarObject();
        ResetGageValue();

        treeGageSlider.gameObject.SetActive(false);
        bgObj.gameObject.SetActive(false);
    }

    void ResetBarObject() {
        for(int i = 0; i < barObjects.Length; i++) {
            barObjects[i].gameObject.SetActive(false);
        }
    }

    void ResetGageValue() {
        treeGageSlider.maxValue = 1;
        treeGageSlider.value = 0;
    }
}
