/*
 * Shows the rewards and coin cost of opening a candy at the tree's current growing step, and asks
 * the server to open it when the player confirms. Setdata stores the candy object, the reward to
 * grant and the scene script, and fills the reward rows from the step's spec. OnPressOpen either
 * just closes, reports a lost connection, opens the coin shop when coins fall short, or sends the
 * open request. The response handler then grants the reward through the scene script, destroys the
 * candy and closes. The tutorial path makes the same grant with no request and no coin check.
 */
using ServerConstDef;
using ServerCustomDef;
using UnityEngine;
using UnityEngine.UI;

public class PopupGretelsRewardCandy : Popup
{
	private TreeFruitReward rewardData;

	private SceneGretelsTree sceneGretelsTreeScript;

	private GameObject candyButton;

	public Image candyImage;

	public GameObject[] rewardObjs;

	public Image[] rewardImages;

	public Text[] rewardCountTexts;

	public GameObject coinObj;

	public Text coinText;

	public Text openText;

	public Text descText;

	public GameObject openButtonObj;

	public override void OnEnable()
	{
		base.OnEnable();
		MonoSingleton<PopupManager>.Instance.SetImageBackBlockingDarken();
        TreeObjectSpecData currentTreeData = MonoSingleton<ServerDataTable>.Instance.GetCurrentTreeData();
		// The cost comes from the spec of the current step, so the coin currency bar appears only
		// for steps that charge coins.
		int openCost = currentTreeData.StepDatas[MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased()].OpenCost;
		if (openCost > 0)
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
		}
	}

	public override void OnEventClose()
	{
		base.OnEventClose();
		MonoSingleton<UIManager>.Instance.HideCoinCurrentMenuLayer();
	}

	public void Setdata(GameObject candy, Sprite candySprite, TreeFruitReward reward, SceneGretelsTree sceneScript)
	{
		rewardData = reward;
		sceneGretelsTreeScript = sceneScript;
		candyButton = candy;
		candyImage.sprite = candySprite;
        TreeObjectSpecData currentTreeData = MonoSingleton<ServerDataTable>.Instance.GetCurrentTreeData();
        int zeroBasedCurrentStep = MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased();
        TreeObjectSpecSubRewardData[] openObjectRewardDatas = currentTreeData.StepDatas[zeroBasedCurrentStep].RewardDatas;
		for (int i = 0; i < rewardObjs.Length; i++)
		{
			// A row is hidden when the step has fewer rewards than there are rows, or when its
			// type index is 0. For example, 2 rewards and 3 rows hides the third row.
			if (i >= openObjectRewardDatas.Length || openObjectRewardDatas[i].RewardTypeIndex == 0)
			{
				rewardObjs[i].SetActive(false);
				continue;
			}
			rewardObjs[i].SetActive(true);
			rewardImages[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)openObjectRewardDatas[i].RewardTypeIndex);
			rewardCountTexts[i].text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)openObjectRewardDatas[i].RewardTypeIndex, openObjectRewardDatas[i].RewardCount);
		}
		int openCost = currentTreeData.StepDatas[MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased()].OpenCost;
		if (openCost > 0)
		{
			coinObj.SetActive(true);
			coinText.text = openCost.ToString();
			// With a cost, the Open label sits 40 units right of centre next to the coin display.
			// Without a cost it is centred.
			openText.transform.localPosition = new Vector3(40f, 6f, 0f);
		}
		else
		{
			coinObj.SetActive(false);
			openText.transform.localPosition = new Vector3(0f, 6f, 0f);
		}
		MonoSingleton<ServerDataTable>.Instance.SetLangValue(descText, "Popup_PopupGretelsRewardCandy_Desc");
	}

	public void OnPressOpenForTutorial()
	{
		// Grants the reward locally without contacting the server and without charging coins.
		if (sceneGretelsTreeScript)
		{
			sceneGretelsTreeScript.ReceiveCompleteFruitsReward(rewardData);
		}
		Object.Destroy(candyButton);
		OnEventClose();
	}

	public void OnPressOpen()
	{
		// During the first Gretel tree tutorial, any tutorial step except waiting for the last
		// fruit just closes the popup and opens nothing.
		if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerEventScriptData.eventType != TutorialBlockerEventType.WaitGretelsTreeGetLastFruit)
		{
			OnEventClose();
		}
		else if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType != TutorialBlockerType.GretelsTreeFirst)
		{
			// The offline check is skipped inside that tutorial, so there the request can still be
			// sent without a connection.
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			OnEventClose();
		}
		else
		{
			TreeObjectSpecData currentTreeData = MonoSingleton<ServerDataTable>.Instance.GetCurrentTreeData();
			int openCost = currentTreeData.StepDatas[MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased()].OpenCost;
            // A cost of 0 always passes. Coins are not deducted here; the server reply sets the
            // new coin total.
            if (MonoSingleton<PlayerDataManager>.Instance.Coin >= openCost)
			{
				int id = currentTreeData.StepDatas[MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased()].Id;
				// The loading overlay stays up until the response handler hides it.
				MonoSingleton<UIManager>.Instance.ShowLoading();
				NetRequestTreeCandyOpen.Request(id, waitNetworkClaimTreeCandyOpen);
			}
			else
			{
				// Records the tree as the coin category and the automatic store popup as the
				// access source before the shop opens.
				AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.GretelsTree;
				AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.Coin_Store_Automatic_Popup;
				MonoSingleton<PopupManager>.Instance.OpenPopupShopCoin();
			}
		}
	}

	/// <summary>
	/// Runs on any response. On success the coins are updated, the reward granted and the candy
	/// destroyed; on failure the candy stays and the connection-lost popup opens.
	/// </summary>
	private void waitNetworkClaimTreeCandyOpen(ResPacketTreeCandyOpen res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		if (res != null && res.m_TREE_CANDY_OPEN != null && res.m_TREE_CANDY_OPEN.myinfo != null && !res.IsError())
		{
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_TREE_CANDY_OPEN.myinfo.coin);
		}
		else
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			OnEventClose();
			return;
		}
		if (sceneGretelsTreeScript)
		{
			sceneGretelsTreeScript.ReceiveCompleteFruitsReward(rewardData);
		}
		Object.Destroy(candyButton);
		OnEventClose();
	}
}
