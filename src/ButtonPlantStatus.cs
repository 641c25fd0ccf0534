/*
 * Drives a plant button through its states, each drawn by the child slot whose index equals the
 * status value. SetStatus refreshes every slot's count text and water or star candy icons, replays
 * the shown slot's animator, and starts a coroutine that moves timed states on after one second.
 * Start moves to Enabled, DisabledAni to Disabled, which is drawn as Enabled, and End to Max. Max
 * has the value 6, which matches none of six slots, so all of them are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ButtonPlantStatus : MonoBehaviour {
    public enum Status {
        Start = 0,
        Disabled,
        DisabledAni,
        Enabled,
        End,
        Plant,
        Max
    }

    public Animator[] AnimatorsStatus = new Animator[6];
    public Text[] TextsStatus = new Text[6];
    public GameObject[] ObjsStatus = new GameObject[6];
    public GameObject[] ObjsWaterStatus = new GameObject[6];
    public GameObject[] ObjsStarCandyStatus = new GameObject[6];
    public Status CurrentStatus = Status.Enabled;
    Coroutine waitEndCoroutine;

    public void SetStatus(int value, bool isWater, Status status) {
        // A repeated End is ignored, so the end animation and its timer are not restarted.
        if(CurrentStatus == Status.End && status == Status.End) {
            return;
        }
        // Disabled never gets its own slot; it is drawn as Enabled.
        if(status == Status.Disabled) {
            status = Status.Enabled;
        }

        CurrentStatus = status;

        // Stops any pending transition from the previous status, through the coroutine that
        // started it.
        if (waitEndCoroutine != null) {
            StopCoroutine(waitEndCoroutine);
        }
        for (int i = 0; i < ObjsStatus.Length; i++) {

            ObjsStatus[i].SetActive((int)status == i);

            // During a rain shower every slot's text reads FREE instead of the count.
            if (TextsStatus[i]) {
				if (SceneGretelsTree.isRainShower) {
					TextsStatus [i].text = "FREE";
				} else {
					TextsStatus[i].text = "x " + value;
				}
            }

            if (ObjsWaterStatus[i]) {
                ObjsWaterStatus[i].SetActive(isWater);
            }

            if (ObjsStarCandyStatus[i]) {
                ObjsStarCandyStatus[i].SetActive(!isWater);
            }

            // Only the shown slot's animator is replayed, and only while this button and that
            // animator's object are both active.
            if (gameObject.activeSelf && (int)status == i && AnimatorsStatus[i] != null && AnimatorsStatus[i].gameObject.activeSelf) {
                AnimatorsStatus[i].Play(0, -1);
            }
        }

        if(status == Status.End) {
            // Slot 4 is the End slot; its ButtonAnimationEnd gets the same count and icon choice.
            AnimatorsStatus[4].GetComponent<ButtonAnimationEnd>().SetData(value, isWater);
        }

        // An inactive button starts no timer, so a timed status stays as it is until the next
        // SetStatus call.
        if(gameObject.activeSelf) {
            waitEndCoroutine = StartCoroutine(waitEndAnimation(value, isWater, status));
        }
    }

    private IEnumerator waitEndAnimation(int value, bool isWater, Status status) {
        switch(status) {
            case Status.DisabledAni:
                yield return new WaitForSeconds(1);
                SetStatus(value, isWater, Status.Disabled);
                break;
            case Status.Start:
                yield return new WaitForSeconds(1);
                SetStatus(value, isWater, Status.Enabled);
                break;
            case Status.End:
                yield return new WaitForSeconds(1);
                SetStatus(value, isWater, ButtonPlantStatus.Status.Max);
                break;
        }
    }
}
