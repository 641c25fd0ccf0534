/*
 * Holds a tree and two candy buttons set through SetData; ChangePosition moves each assigned
 * button under ParentGrowAnimationLastStep4. Nothing moves if that parent is unset, and a missing
 * button is skipped.
 */
using UnityEngine;

public class TreeDepth4AnimationState : MonoBehaviour {
    private GameObject ObjTree;
    private Vector2 NewPosCandy1;
    private Vector2 NewPosCandy2;

    private ButtonFruitReward ObjButtonCandy1;
    private ButtonFruitReward ObjButtonCandy2;

    public Transform ParentGrowAnimationLastStep4;

    public void SetData(GameObject objTree, ButtonFruitReward objCandy1, ButtonFruitReward objCandy2, Vector2 targetPos1, Vector2 targetPos2) {
        this.ObjTree = objTree;
        this.ObjButtonCandy1 = objCandy1;
        this.ObjButtonCandy2 = objCandy2;

        this.NewPosCandy1 = targetPos1;
        this.NewPosCandy2 = targetPos2;
    }

    public void ChangePosition() {
        if (ParentGrowAnimationLastStep4) {
            if (ObjButtonCandy1) {
                // Passing false keeps the button's local position, rotation and scale values, so
                // it takes its place in the new parent's space instead of keeping its world place.
                ObjButtonCandy1.transform.SetParent(ParentGrowAnimationLastStep4, false);
            }
            if (ObjButtonCandy2) {
                ObjButtonCandy2.transform.SetParent(ParentGrowAnimationLastStep4, false);
            }
        }
    }
}
