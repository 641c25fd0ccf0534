/*
 * Shows up to three spin rewards in one of three layouts, chosen by how many reward slots in the
 * spin info are valid. SetData counts the valid slots and activates the layout with that many
 * entries. It then collects the rewards in slot order and fills each entry's amount text and
 * sprite. RefreshSkin swaps one sprite in each of the three layouts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsValentineSpinReward : MonoBehaviour {
    /// <summary>
    /// Layout arrays with one, two and three entries; SetData uses the set whose size equals the
    /// reward count.
    /// </summary>
    public Image[] ImageRewardItems1	= new Image[1];
    public Image[] ImageRewardItems2	= new Image[2];
    public Image[] ImageRewardItems3	= new Image[3];

    public Text[] TextRewardItemValues1	= new Text[1];
    public Text[] TextRewardItemValues2	= new Text[2];
    public Text[] TextRewardItemValues3	= new Text[3];

    public Sprite RewardCoinBoxSprite_1;
    public Sprite RewardCoinBoxSprite_2;

    public GameObject[] rewardParent;

    public void RefreshSkin(Sprite skin1, Sprite skin2, Sprite skin3) {        
        // The first Image found on the parent or under it gets the new sprite only if its object
        // is named Image.
        var rw1 = rewardParent[0].GetComponentInChildren<Image>();
        if (rw1.name == "Image") {
            rw1.sprite = skin1;
        }

        var rw2 = rewardParent[1].GetComponentInChildren<Image>();
        if (rw2.name == "Image") {
            rw2.sprite = skin2;
        }

        var rw3 = rewardParent[2].GetComponentInChildren<Image>();
        if (rw3.name == "Image") {
            rw3.sprite = skin3;
        }
    }

    public void SetData(PacketDataEventSpinInfo spin_info) {
        int rewardCnt = 0;

        // A slot counts only when both its index and its amount are positive; for example, indexes
        // 3, 0, 5 with amounts 10, 4, 2 give a count of 2.
        if (spin_info.reward_index_1 > 0 && spin_info.reward_amount_1 > 0) 
            rewardCnt++;

        if (spin_info.reward_index_2 > 0 && spin_info.reward_amount_2 > 0) 
            rewardCnt++;

        if (spin_info.reward_index_3 > 0 && spin_info.reward_amount_3 > 0) 
            rewardCnt++;

        Image[] ImageRewardItems;
        Text[] TextRewardItemValues;

        switch (rewardCnt) {

            case 1:             
                rewardParent[0].SetActive (true);                
                ImageRewardItems = ImageRewardItems1;
                TextRewardItemValues = TextRewardItemValues1;
                break;
            case 2:
                rewardParent[1].SetActive(true);                
                ImageRewardItems = ImageRewardItems2;
                TextRewardItemValues = TextRewardItemValues2;
                break;
            
            case 3:
                rewardParent[2].SetActive(true);                
                ImageRewardItems = ImageRewardItems3;
                TextRewardItemValues = TextRewardItemValues3;
                break;
            // With no valid slot, nothing is shown or changed.
            default:
                return;
        }

        // The valid rewards are taken in slot order, so slots 1 and 3 valid fill the two entries
        // with slots 1 and 3.
        ValenteinSpinReward[] vSpinReward = new ValenteinSpinReward[rewardCnt];
        int rewardNo = 0;

        if (spin_info.reward_index_1 > 0 && spin_info.reward_amount_1 > 0) {
            vSpinReward [rewardNo++] = new ValenteinSpinReward (spin_info.reward_index_1, spin_info.reward_amount_1);
        }

        if (spin_info.reward_index_2 > 0 && spin_info.reward_amount_2 > 0) {
            vSpinReward[rewardNo++] = new ValenteinSpinReward(spin_info.reward_index_2, spin_info.reward_amount_2);
        }

        if (spin_info.reward_index_3 > 0 && spin_info.reward_amount_3 > 0) {
            vSpinReward[rewardNo++] = new ValenteinSpinReward(spin_info.reward_index_3, spin_info.reward_amount_3);
        }

        for (int i = 0; i < rewardCnt; i++) {
                        
            TextRewardItemValues[i].text = PlayerDataManager.GetRewardCountValue (vSpinReward[i].reward_index, vSpinReward[i].reward_amount, true);

           
            // Coin rewards use coin box sprite 2 in the three-entry layout and sprite 1 in the
            // two-entry layout. Other items, and any single reward, use the UIManager sprite for
            // their item index.
            if (rewardCnt >= 3) {
                
                if (vSpinReward[i].reward_index == ServerItemIndex.Coin) {
                    ImageRewardItems[i].sprite = RewardCoinBoxSprite_2;
                }
                else {
                    ImageRewardItems[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(vSpinReward[i].reward_index);
                }
            }
            else if (rewardCnt >= 2) {
                
                if (vSpinReward[i].reward_index == ServerItemIndex.Coin) {
                    ImageRewardItems[i].sprite = RewardCoinBoxSprite_1;
                }
                else {
                    ImageRewardItems[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(vSpinReward[i].reward_index);
                }
            }
            else {
                // A single reward passes true to the sprite lookup, unlike the other layouts.
                ImageRewardItems[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(vSpinReward[i].reward_index, true);
            }
        }
    }



    /// <summary>
    /// Pairs a raw server index, cast to ServerItemIndex without checking, with its amount.
    /// </summary>
    public class ValenteinSpinReward {
        public ServerItemIndex reward_index;
        public int reward_amount;

        public ValenteinSpinReward(int index, int amount) {
            reward_index = (ServerItemIndex)index;
            reward_amount = amount;
        }
    }

}
