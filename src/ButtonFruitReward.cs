/*
 * SetData must run first: it stores the reward and scene and shows the button. OnPressReward then
 * opens the candy reward popup and passes it this button's object, its candy sprite, the reward
 * and the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFruitReward : MonoBehaviour {
    private TreeFruitReward rewardData;
    private SceneGretelsTree sceneGretelsTreeScript;
    public Image candyImage;

    public void SetData(TreeFruitReward rewardData, SceneGretelsTree sceneScript) {
        this.sceneGretelsTreeScript = sceneScript;
        this.rewardData = rewardData;
        this.gameObject.SetActive(true);
    }

    public void OnPressReward() {
        var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsRewardCandy, true) as PopupGretelsRewardCandy;
        popup.Setdata(this.gameObject, candyImage.sprite, rewardData, sceneGretelsTreeScript);
    }
}
