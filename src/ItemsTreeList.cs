/*
 * Renders one entry of the tree list popup and handles its buy button. SetItem reads the tree's
 * table entry for its reward, unlock and planting costs, icon and name, and shows a lock or a buy
 * button depending on the unlock type and dictionary mode. OnPressBuy unlocks a locked tree with
 * star candy and plays an unlock animation that calls SetItem again as Unlocked. For an unlocked
 * tree it plants the tree in the current scene and closes the popup. When star candy is short, it
 * opens the pack popup.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;


public class ItemsTreeList : MonoBehaviour {
	
	public int treeCode;

	public Image ImageTreeIcon;

	public GameObject ObjLock;
	public Text            TextCost;

	public GameObject ObjBuyButton;
	public Text TextCostByBuy;
	public Text TextCostByLock;

	public Text TextTreeName;

	public Animator AnimatorUnlock;


	public Image               ImageRewardType;
	public Text              textRewardCount;
	public Image[]          ImageRewardTypes = new Image[3];
	public Sprite[]           coinImages;
	private Vector3 basePosition = Vector3.zero;
	
    private PopupTreeList.UnlockType unlockType = PopupTreeList.UnlockType.LockedByBuyStarCandy;
	
	private bool isJustDictionary;

	private Tweener shakeTween;
	
	private bool doingUnlockAnimation = false;

    

	public void SetItem(int treeCode, PopupTreeList.UnlockType unlockType, bool isDictionary) {
		this.treeCode = treeCode;
		this.unlockType = unlockType;
		this.isJustDictionary = isDictionary;

		// The reward shown comes from step MaxGrowStep - 2; with 6 steps it reads step index 4.
		TreeObjectSpecSubRewardData[] Rewards = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].StepDatas[MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].MaxGrowStep - 2].RewardDatas;

		TreeObjectSpecSubRewardData RewardItemTypeCoin;
		// The reward text and sprite change only when a fifth reward entry exists and is coin;
		// otherwise the image keeps the sprite it already had.
		if (Rewards.Length >= 5) {			
			RewardItemTypeCoin = Rewards[4];
			ServerItemIndex rewardItemIndex = (ServerItemIndex)RewardItemTypeCoin.RewardTypeIndex;
			int rewardCount = RewardItemTypeCoin.RewardCount;

			if (rewardItemIndex == ServerItemIndex.Coin ) {
				textRewardCount.text = PlayerDataManager.GetRewardCountValue(rewardItemIndex, rewardCount);
				// Coin sprite by tree code: 4 and 7 use index 0, 5 and 6 use 1, 8 uses 2, 1 uses
				// 3, and every other code uses 4.
				if (treeCode == 4 || treeCode == 7) {
					ImageRewardType.sprite = coinImages [0];
				} else if (treeCode == 5 || treeCode == 6) {
					ImageRewardType.sprite = coinImages[1];
				} else if (treeCode == 8) {
					ImageRewardType.sprite = coinImages[2];
				} else if (treeCode == 1) {
					ImageRewardType.sprite = coinImages[3];
				} else {
					ImageRewardType.sprite = coinImages[4];
				}
			}
		}



		// The scale is applied after SetNativeSize: 1.2 for coin sprites 2 and 3, 1.1 for sprite
		// 4, and 1.3 otherwise.
		float scaleIndex = 1.3f;
		if (ImageRewardType.sprite == coinImages [2] || ImageRewardType.sprite == coinImages [3]) {
			scaleIndex = 1.2f;
		} else if (ImageRewardType.sprite == coinImages [4]) {
			scaleIndex = 1.1f;
		}
		ImageRewardType.SetNativeSize ();
		ImageRewardType.transform.localScale = new Vector3 (scaleIndex, scaleIndex, scaleIndex);


		if (unlockType == PopupTreeList.UnlockType.LockedByBuyStarCandy) {			
			ObjLock.SetActive(true);
			TextCostByLock.text = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].UnlockCostValue.ToString();
		} else {
			ObjLock.SetActive(false);
		}

		// A tree with no icon of its own falls back to tree 1's icon.
		Sprite icon = Resources.Load<Sprite>("UI/GretelsTree/TreeList/TreeList_" + treeCode);
		if (icon == null) {
			icon = Resources.Load<Sprite>("UI/GretelsTree/TreeList/TreeList_1");	
		}
		ImageTreeIcon.sprite = icon;

		TextCost.text = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue.ToString();

		MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTreeName, "TREE_NAME_" + treeCode);

		if (isJustDictionary) {
			ObjBuyButton.SetActive(false);
		}
		else {
			ObjBuyButton.SetActive(true);
			TextCostByBuy.text = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue.ToString();
		}


	}

	#region - unlock anumation v

	public void OnPressBuy() {
		// Presses during the 0.7 second unlock animation are ignored.
		if (doingUnlockAnimation) {
			return;
		}

		SoundSFX.Play(SFXIndex.ButtonClick);

        var popup = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupTreeList;

        // In the first tree tutorial, the tree with list order 1 is planted without any star candy
        // check, whatever its unlock type.
        if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst
            && MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].ListViewOrder == 1) {

            SceneGretelsTree sceneGretelsTree = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
            if (sceneGretelsTree) {
                sceneGretelsTree.PlantTree(treeCode);
                if (popup) {
                    popup.OnEventClose();
                }
            }
            return;
        }


        switch (unlockType) {

		case PopupTreeList.UnlockType.CommingSoon:

			return;

        case PopupTreeList.UnlockType.LockedByBuyStarCandy:
		
			if (MonoSingleton<PlayerDataManager>.Instance.StarCandyCount >= MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].UnlockCostValue) {

                // The count from before the deduction is sent to the unlock event along with the
                // cost.
                int starCandyCnt = MonoSingleton<PlayerDataManager>.Instance.StarCandyCount;      

                MonoSingleton<PlayerDataManager>.Instance.DecreaseStarCandy(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].UnlockCostValue);
	            
				MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].UnlockStatusType = PopupTreeList.UnlockType.Unlocked;


                MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeUnlocked(treeCode, starCandyCnt, MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].UnlockCostValue);


                // This check keeps each tree code from being added to the saved unlock list a
                // second time.
                if (!MonoSingleton<PlayerDataManager>.Instance.UnlockTreeList.Contains(treeCode)) {
				
					MonoSingleton<PlayerDataManager>.Instance.UnlockTreeList.Add(treeCode);
					MonoSingleton<PlayerDataManager>.Instance.SaveUnlockTreeList();
				}

				StartCoroutine(PlayUnlockAnimation());
			}
			else {

				var popupNoStar = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack, true) as PopupGretelsPack;
				popupNoStar.SetPopup(2);
			}
			
			break;

		case PopupTreeList.UnlockType.Unlocked:

			// Dictionary mode hides the buy button and also blocks planting here.
			if (isJustDictionary) {
				return;
			}

			// Only the planting cost is checked here; no candy is deducted in this method.
			if (MonoSingleton<PlayerDataManager>.Instance.StarCandyCount >= MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue) {

				var sceneGretelsTree = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
				if (sceneGretelsTree) {

					sceneGretelsTree.PlantTree(treeCode);

                    if (popup) {
                        popup.OnEventClose();
                    }
                }
			}
			else {

				var popupNoPlantStar = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack, true) as PopupGretelsPack;
				popupNoPlantStar.SetPopup(2);
			}

			break;
		}
	}

    void Shake() {

		// The base position is taken on the first shake only. A later shake completes the running
		// tween before killing it, which runs ResetPosition.
		if (shakeTween != null) {
			shakeTween.Kill(true);
		} 
		else {
			// First
			basePosition = transform.localPosition;
		}
		
		SoundSFX.Play(SFXIndex.NeedMoreStar, false, 0.0F, null);
		// Shakes for 0.6 seconds with strength 15 and vibrato 200, fading out, then returns the
		// item to its base position.
		shakeTween = transform.DOShakePosition(0.6F,15F,200,90,false,true).OnComplete(ResetPosition);	
	}
	
	void ResetPosition() {
		transform.localPosition = basePosition;
	}

    private IEnumerator PlayUnlockAnimation() {

		doingUnlockAnimation = true;
		AnimatorUnlock.SetTrigger("Unlock");
		SoundSFX.Play(SFXIndex.BuyBooster, false, 0.2F, null);
	
		yield return new WaitForSeconds(0.7F);
		// Rebuilding as Unlocked hides the lock while the flag still blocks presses.
		SetItem(treeCode, PopupTreeList.UnlockType.Unlocked, isJustDictionary);
		doingUnlockAnimation = false;		
	}

	#endregion
}
