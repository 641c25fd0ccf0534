/*
 * Shows a reward count as "x N" and switches between the water and star candy icon sets so that
 * exactly one set is visible; unassigned array slots are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnimationEnd : MonoBehaviour {
    public GameObject[] ObjsStarCandy;
    public GameObject[] ObjsWater;
    public Text TextValue;

    public void SetData(int value, bool isWater) {
        TextValue.text = "x " + value;

        for(int i = 0; i < ObjsWater.Length; i++) {
            if(ObjsWater[i]) {
                ObjsWater[i].SetActive(isWater);
            }
        }
        for(int i = 0; i < ObjsStarCandy.Length; i++) {
            if(ObjsStarCandy[i]) {
                ObjsStarCandy[i].SetActive(!isWater);
            }
        }
    }
}
