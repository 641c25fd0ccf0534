/*
 * Runs step-by-step tutorials on a blocker canvas whose cut-out and arrow point at one target at a
 * time. StartBlockerEvent picks a step list from TutorialManager by tutorial type, resets the
 * per-run state and starts ProcessTutorialScript. That coroutine loads the step at
 * currentScriptIndex, aligns this canvas's camera and scaler with the target's UI, finds the
 * target position and shrinks the cut-out onto it. A tap on the cut-out goes to
 * OnPressMaskedButton, which performs the step's action, while message steps pass NextProcess to
 * the tutorial popup as its callback. NextProcess sends funnel analytics and per-type side effects
 * for the finished step, advances the index and restarts ProcessTutorialScript. Past the last
 * step, Complete clears the state, hides the object, unlocks orientation and calls the stored
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Component on the blocker canvas. A single run is guarded by IsTutorialPlaying, and every step
/// reads and writes the shared fields below, so only one tutorial per instance can be in progress.
/// </summary>
public class TutorialBlockerEvent : MonoBehaviour
{
	/// <summary>
	/// Callback type stored by StartBlockerEvent or StartBlocker and called once by Complete,
	/// whether the list ran to its end or an offline branch cut the run short.
	/// </summary>
	public delegate void completeHandler();

	/// <summary>
	/// ProcessTutorialScript replaces this canvas's worldCamera with the camera of each step's
	/// target, and message steps disable the canvas until the next drawn step enables it again.
	/// </summary>
	public Canvas CurrentCanvas;
	/// <summary>
	/// Fetched in StartBlockerEvent, not in StartBlocker. ProcessTutorialScript copies scale
	/// factor, match and reference resolution into it from the target UI's scaler, so circle sizes
	/// and offsets given in reference units line up with that UI.
	/// </summary>
	private CanvasScaler CurrentCanvasScaler;
	/// <summary>
	/// The cut-out image. Its RectTransform size is the circle that is tweened, and its Button is
	/// disabled while the tween runs and on every tap, so a tap only counts once the cut-out has
	/// settled.
	/// </summary>
	public Image MaskBlockerButton;
	/// <summary>
	/// Arrow placed at the cut-out's target plus the arrow offsets and rotated by the step's
	/// arrowDirection. It stays hidden until the shrink tween finishes, and even then only shows
	/// when the step sets isShowArrow.
	/// </summary>
	public GameObject ObjArrow;
	/// <summary>
	/// Object toggled together with the mask image's raycastTarget by ForceTurnOnTouch and
	/// ForceTurnOffTouch.
	/// </summary>
	public GameObject blocker;
	/// <summary>
	/// Set on every start. StartBlockerEvent ignores a call while a tutorial is playing, so the
	/// second caller's callback is never stored or called.
	/// </summary>
	private completeHandler OnComplete;

	/// <summary>
	/// 다음클릭시
	/// </summary>
	public TutorialBlockerScript currentBlockerEventScriptData = null;
	/// <summary>
	/// Reset to None by Complete. NextProcess branches on it to choose which analytics and side
	/// effects apply to the step that just ended.
	/// </summary>
	public TutorialBlockerType currentBlockerType = TutorialBlockerType.None;
	// 현재 block 한 튜토리얼이 스크립트 상 몇번째 위치하는지
	private int currentScriptIndex;
	/// <summary>
	/// Step list for the running type, read from TutorialManager's tutorial list.
	/// ProcessTutorialScript calls Complete at once when it is null or when the index has passed
	/// its last entry.
	/// </summary>
	private List<TutorialBlockerScript> currentListBlockerScript;

	/// <summary>
	/// Raised by ProcessTutorialScript when it reaches a board-touch, booster-use or UICoinCurrency
	/// step, and reset to 0 per run. NextProcess reads it to pick the funnel event. In BuyCoin, for
	/// example, a Message before the UICoinCurrency step sees 0 and sends the plain Explained
	/// event, while a Message after it sees 1 and sends the _End event.
	/// </summary>
	private int usedBoosterCount = 0;

	/// <summary>
	/// Static, so all instances share it, and reset by every StartBlockerEvent. It is raised only
	/// inside the branches that test for 0, so it goes from 0 to 1 and stays there. That lets
	/// NextProcess tell the first Message step of a run apart from every later one.
	/// </summary>
	private static int messageCountForAppEvent = 0;

	/// <summary>
	/// Static count of boosters granted by the last free step. OnPressMaskedButton sets 1 on a
	/// store free-buy step and 3 on a final-get step, the same counts it passes to
	/// ThrowPurchasedBoosterItemEffect.
	/// </summary>
	public static int getBoosterFreeCount = 1;

	/// <summary>
	/// True from StartBlockerEvent until Complete. StartBlocker neither checks it nor sets it.
	/// </summary>
	public bool IsTutorialPlaying
	{
		get;
		private set;
	}

	/// <summary>
	/// When true, each step of ProcessTutorialScript starts by closing all popups.
	/// StartBlockerEvent sets it per type and clears it for types whose steps point into a popup
	/// that is already open. NextProcess also clears it at the Christmas scene step and the first
	/// common seasonal step, so the scene or popup those steps open survives the steps that follow.
	/// </summary>
	bool closeAllPopuponStartTime = true;

	/// <summary>
	/// Unity creates components itself and this constructor runs as part of that. Its only effect
	/// is to start the flag at false.
	/// </summary>
	public TutorialBlockerEvent()
	{
		IsTutorialPlaying = false;
	}

	/// <summary>
	/// Entry point for scripted tutorials. If a tutorial is already playing it returns and leaves
	/// everything unchanged. Otherwise it locks orientation, activates the object, enlarges the
	/// cut-out, resets the counters and index, selects the step list and the popup-closing rule by
	/// type, runs any type-specific setup, and finally starts ProcessTutorialScript on step 0.
	/// </summary>
	public void StartBlockerEvent(TutorialBlockerType blockerType, completeHandler onComplete = null)
	{
		if (IsTutorialPlaying)
		{
			return;
		}

		// The lock is held until Complete releases it.
		Utils.DeviceOrientationLock(true);

		CurrentCanvasScaler = this.GetComponent<CanvasScaler>();

		// Activated before any StartCoroutine call below, because Unity cannot start a coroutine
		// on an inactive GameObject.
		this.gameObject.SetActive(true);

		RectTransform rectSize = MaskBlockerButton.GetComponent<RectTransform>();
		// Twice the longer screen side. On a 1080x1920 portrait screen this gives 3840, so the
		// cut-out is 3840x3840 until the first step sizes it.
		float maxSize = (Screen.width > Screen.height) ? Screen.width * 2 : Screen.height * 2;
		rectSize.sizeDelta = new Vector2(maxSize, maxSize);

		currentBlockerType = blockerType;

		OnComplete = onComplete;
		currentScriptIndex = 0;
		usedBoosterCount = 0;

		IsTutorialPlaying = true;

		ObjArrow.SetActive(false);

		// 튜토리얼 시작시 팝업 닫을지 여부 
		closeAllPopuponStartTime = true;

		// Booster slot index, used only by the four in-game booster cases to reach the matching
		// button in the current layout.
		int uiIndex = 0;
		messageCountForAppEvent = 0;

		switch (blockerType)
		{
			// Each booster case works the same way. It activates that booster's button in the
			// portrait layout when width is less than height and in the landscape layout
			// otherwise, so later steps have something to point at, and it sends the funnel start
			// event for that booster.
			case TutorialBlockerType.UseInBoosterHammer:
				{
					currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptInGameItemStoreHammer;

					uiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(Booster.BoosterType.Hammer);
                    if (Screen.width < Screen.height)
                    {
						CPanelGameUI.Instance.varPortrait.boosterUI[uiIndex].gameObject.SetActive(true);
                    }
					else
                    {
                        CPanelGameUI.Instance.varLandscape.boosterUI[uiIndex].gameObject.SetActive(true);
                    }

					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(AppEventManager.InitialLaunchEvent.Tutorial_Hammer_Booster_Start);
				}
				break;
			case TutorialBlockerType.UseInBoosterCandyCrane:
				{
					uiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(Booster.BoosterType.CandyCrane);

					currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptInGameItemStoreCandyCranes;
					if (Screen.width < Screen.height)
					{
						CPanelGameUI.Instance.varPortrait.boosterUI[uiIndex].gameObject.SetActive(true);
					}
					else
					{
						CPanelGameUI.Instance.varLandscape.boosterUI[uiIndex].gameObject.SetActive(true);
					}

					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Start);
				}
				break;
			case TutorialBlockerType.UseInBoosterCandyPack:
				{
					uiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(Booster.BoosterType.CandyPack);

					currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptInGameItemStoreCandyPack;
					if (Screen.width < Screen.height)
					{
						CPanelGameUI.Instance.varPortrait.boosterUI[uiIndex].gameObject.SetActive(true);
					}
					else
					{
						CPanelGameUI.Instance.varLandscape.boosterUI[uiIndex].gameObject.SetActive(true);
					}

					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Start);
				}
				break;
			case TutorialBlockerType.UseInBoosterShuffle:
				{
					uiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(Booster.BoosterType.Shuffle);

					currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptInGameItemStoreShuffle;
					if (Screen.width < Screen.height)
					{
						CPanelGameUI.Instance.varPortrait.boosterUI[uiIndex].gameObject.SetActive(true);
					}
					else
					{
						CPanelGameUI.Instance.varLandscape.boosterUI[uiIndex].gameObject.SetActive(true);
					}

                    MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(AppEventManager.InitialLaunchEvent.Shuffle_Booster_Start);

					// Only the shuffle case also refreshes the zero-count text of its booster
					// button.
					CPanelGameUI.Instance.UpdateTextBoosterCountZero(Booster.BoosterType.Shuffle);
				}
				break;
			case TutorialBlockerType.BuyCoin:
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptBuyCoin;
				break;
			case TutorialBlockerType.BuyLife:
				// This case and the others that clear the flag keep popups that are already open,
				// because their steps point at something inside them.
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptBuyLife;
				break;
			case TutorialBlockerType.Buy5Move:
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptBuy5Move;
				break;
			case TutorialBlockerType.GretelsTreeFirst:
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptGretelsTreeFirst;
				closeAllPopuponStartTime = false;
				break;
			case TutorialBlockerType.PreBooster:
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptPreBooster;
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(AppEventManager.InitialLaunchEvent.Pre_Candy_Booster_Start);
				// Runs alongside ProcessTutorialScript and updates the first pre-booster count
				// text one frame later.
				StartCoroutine(this.delayPreBooster());
				break;
			case TutorialBlockerType.StepSpin:
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptStepSpin;
				break;
			case TutorialBlockerType.EventSpin:
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptEventSpin;
				break;
			case TutorialBlockerType.ChristmasEvent:
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptChristmasEvent;
				break;
			case TutorialBlockerType.ValentineEvent:
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptValentineEvent;
				{
					// The as-cast yields null when another popup is on top, and Unity's bool check
					// then skips the call.
					PopupLovelyFriend popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
					if(popupData)
					{ 
						popupData.StartFortutorial();
					}
				}
				break;
			case TutorialBlockerType.GameFirstStart:
				closeAllPopuponStartTime = false;
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptGameFirstStart;
				break;
			case TutorialBlockerType.CommonSeasonalEvent:
				currentListBlockerScript = MonoSingleton<TutorialManager>.Instance.m_tutorialList.listScriptCommonSeasonalEvent;
				break;
		}

		// Shows step 0. Every later step is started by NextProcess.
		StartCoroutine(this.ProcessTutorialScript());
	}

	/// <summary>
	/// Waits until the end of the current frame, then refreshes the count text on the first
	/// pre-booster UI of the game-start popup. It does nothing if that popup is not on top or if it
	/// has no pre-booster UI.
	/// </summary>
	private IEnumerator delayPreBooster()
	{
		yield return new WaitForEndOfFrame();

		PopupGameStart gameStartPopupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGameStart;
		if (gameStartPopupData && gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI != null && gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI.Length > 0)
		{
			gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI[0].UpdatTextBoosterCountZero();
		}
	}

	/// <summary>
	/// Lets other code make the blocker catch touches again without changing the current step, by
	/// turning the mask's raycast and the blocker object back on.
	/// </summary>
	public void ForceTurnOnTouch()
	{
		MaskBlockerButton.GetComponent<Image>().raycastTarget = true;
		this.blocker.SetActive(true);
	}

	/// <summary>
	/// The opposite of ForceTurnOnTouch: it stops the mask catching raycasts and hides the blocker
	/// object, so touches reach what lies beneath.
	/// </summary>
	public void ForceTurnOffTouch()
	{
		MaskBlockerButton.GetComponent<Image>().raycastTarget = false;
		this.blocker.SetActive(false);
	}

	/// <summary>
	/// Ends the current step and moves on. Its callers are the tutorial message popup's callback,
	/// OnPressMaskedButton, the wait-buying-effect steps, a delayed Invoke after the Gretel tree
	/// scene loads, and the free-coin handlers. It first sends the funnel event matching the
	/// tutorial type and the finished step, then performs the per-type actions the next step needs,
	/// and then advances the index and starts ProcessTutorialScript again.
	/// </summary>
	public void NextProcess()
	{
		if (currentBlockerType == TutorialBlockerType.UseInBoosterHammer)
		{
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitBoosterHammerButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Hammer_Booster_Store_Popup_Shown);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.Message)
			{
				// The first Message step sends the store-opened event and raises the counter.
				// Every later Message sends the explained event, because the counter stays at 1.
				if (messageCountForAppEvent == 0)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Hammer_Booster_Store_Popup_Opened);
					messageCountForAppEvent++;
				}
				else if (messageCountForAppEvent == 1)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Hammer_Booster_Purchase_Explained);
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.BoosterHammerStorePopupBuyFree)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Hammer_Booster_Unlocked_Explained);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UseBoosterHammerButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Hammer_Booster_Initial_Shown);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UseBoosterHammer)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Hammer_Booster_First_Used);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.FinalGetHammer)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Hammer_Booster_Unlocked_Explained_End);
			}
		} else if (currentBlockerType == TutorialBlockerType.BuyCoin)
		{
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.Message)
			{
				// usedBoosterCount becomes 1 only once ProcessTutorialScript has reached the
				// UICoinCurrency step, so this splits the Messages of this tutorial into those
				// before that step and those after it.
				if (usedBoosterCount == 0)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Coin_Purchase_In_Place_Explained);
				}
				else if (usedBoosterCount == 1)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Coin_Purchase_In_Place_Explained_End);

					int stageClearProjectIndex = -1;

					// Position of the current level within its episode. Level 1 gives 0 %
					// LEVEL_COUNT_BY_EPISODE = 0, and so does the first level of every later
					// episode, so for those levels the stage-clear effect is not ended here.
					stageClearProjectIndex = (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo - 1) % LobbyManager.LEVEL_COUNT_BY_EPISODE;

					if (stageClearProjectIndex > 0)
					{
						MonoSingleton<LobbyManager>.Instance.EndProcessStageClearEffect(stageClearProjectIndex);
					}
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UICoinCurrency)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Coin_Purchase_In_Place_Explained_Start);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitGetCoinFree)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Coin_Purchase_In_Place_Explained_Continue);
			}
		}
		else if (currentBlockerType == TutorialBlockerType.UseInBoosterCandyCrane)
		{
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitBoosterCandyCraneButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Store_Popup_Shown);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.Message)
			{
				if (messageCountForAppEvent == 0)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Store_Popup_Opened);
					messageCountForAppEvent++;
				}
				else if (messageCountForAppEvent == 1)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Explained);
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.BoosterCandyCranePopupBuyFree)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Unlocked_Explained);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UseBoosterCandyCraneButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Initial_Shown);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UseBoosterCandyCrane)
			{
				// The first use-crane step raises usedBoosterCount to 1 and sends First_Used. Any
				// later use-crane step finds a higher count and sends Use_Explained.
				if (usedBoosterCount == 1)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_First_Used);
				}
				else
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Use_Explained);
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.FinalGetCrane)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Crane_Booster_Unlocked_Explained_End);
			}
		}
		else if (currentBlockerType == TutorialBlockerType.UseInBoosterCandyPack)
		{
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitBoosterCandyPackButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Store_Popup_Shown);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.Message)
			{
				if (messageCountForAppEvent == 0)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Store_Popup_Opened);
					messageCountForAppEvent++;
				}
				else if (messageCountForAppEvent == 1)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Purchase_Explained);
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.BoosterCandyPackPopupBuyFree)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Unlocked_Explained);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UseBoosterCandyPackButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Initial_Shown);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.UseBoosterCandyPack)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_First_Used);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.FinalGetCandyPack)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Candy_Pack_Booster_Unlocked_Explained_End);
			}
		}
		else if (currentBlockerType == TutorialBlockerType.UseInBoosterShuffle)
		{
			// Grants one shuffle, then triggers it through UseBooster(true) on the button of the
			// current layout. The mapping always gives Shuffle for this step, so the NONE guards
			// below always pass here.
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitBoosterShuffleButton)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Shuffle_Booster_Unlocked_Explained);

				Booster.BoosterType bstType = GetBoosterTypeFromEventType(currentBlockerEventScriptData.eventType);
				MonoSingleton<PlayerDataManager>.Instance.IncreaseBoosterData(bstType, 1,
					AppEventManager.ItemEarnedBy.Initial_Items_When_Unlocked);

				int uiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(bstType);
				if (Screen.width < Screen.height)
				{
					if (bstType != Booster.BoosterType.NONE)
					{
						CPanelGameUI.Instance.varPortrait.boosterUI[uiIndex].UseBooster(true);
					}
				}
				else
				{
					if (bstType != Booster.BoosterType.NONE)
					{
						CPanelGameUI.Instance.varLandscape.boosterUI[uiIndex].UseBooster(true);
					}
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.Message)
			{
				if (messageCountForAppEvent == 0)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Shuffle_Booster_First_Used);
					messageCountForAppEvent++;
				}
				else if (messageCountForAppEvent == 1)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Shuffle_Booster_Use_Explained);
				}
			}
		}
		else if (currentBlockerType == TutorialBlockerType.PreBooster)
		{
			// Grants one PrePlusMove pre-booster and triggers the first pre-booster slot of the
			// game-start popup, but only when that popup is on top and has slots.
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitPreBoosterButton)
			{
				Booster.BoosterType bstType = GetBoosterTypeFromEventType(currentBlockerEventScriptData.eventType);
				MonoSingleton<PlayerDataManager>.Instance.IncreaseBoosterData(bstType, 1,
					AppEventManager.ItemEarnedBy.Initial_Items_When_Unlocked);

				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
					AppEventManager.InitialLaunchEvent.Pre_Candy_Booster_Unlocked_Explained);

				PopupGameStart gameStartPopupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGameStart;
				if (gameStartPopupData && gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI != null
					&& gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI.Length > 0)
				{
					gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI[0].UseBooster(true);
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.MessageEnableOverlapPopup)
			{
				if (messageCountForAppEvent == 0)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(
						AppEventManager.InitialLaunchEvent.Pre_Candy_Booster_Initial_Shown);
					messageCountForAppEvent++;
				}
			}
		}

		if (currentBlockerType == TutorialBlockerType.StepSpin)
		{
			// Setting this static to 2 only happens while the step spin popup is on top.
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.MessageEnableOverlapPopup)
			{
				PopupStepSpinReward popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupStepSpinReward;
				if(popupData)
                {
					PopupStepSpinReward.tutorialStep = 2;
				}
			}
		}

		if (currentBlockerType == TutorialBlockerType.EventSpin)
		{
            // Every step of this tutorial writes the flag through ObscuredPrefs, the encrypted
            // preference store of the anti-cheat library.
            ObscuredPrefs.SetInt("EVENT_SPIN_FIRST_TUTORIAL", 1);
        }
		if (currentBlockerType == TutorialBlockerType.ChristmasEvent)
        {
			// Fills the current season event data on the client before loading the Christmas tree
			// scene. It sets the deco score to 25 in both places; each list entry gets tid = index
			// + 1, a score of 0 and score_type 1; then the first seven entries get fixed did
			// values. The list must hold at least seven entries, or the indexing throws. Input
			// stays off during the load until the next step's tween turns it back on.
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasSceneButton)
            {			
				PacketDataEvent eventData;
				eventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
				MonoSingleton<PlayerDataManager>.Instance.DecoScore = eventData.event_info.user_deco_score = 25;
				for (int i = 0; i < eventData.event_info.user_deco_list.Length; ++i)
				{
					eventData.event_info.user_deco_list[i].tid = i + 1;
					eventData.event_info.user_deco_list[i].score = 0;
					eventData.event_info.user_deco_list[i].score_type = 1;
				}
				eventData.event_info.user_deco_list[0].did = 1;
				eventData.event_info.user_deco_list[1].did = 2;
				eventData.event_info.user_deco_list[2].did = 3;
				eventData.event_info.user_deco_list[3].did = 4;
				eventData.event_info.user_deco_list[4].did = 14;
				eventData.event_info.user_deco_list[5].did = 15;
				eventData.event_info.user_deco_list[6].did = 0;
				closeAllPopuponStartTime = false;
				SoundSFX.Play(SFXIndex.ButtonClick);
				MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.ChristmasTree, SceneChangeEffect.LoadingTip);
				MonoSingleton<UIManager>.Instance.DisableEventSystem();
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasSockButton)
            {
				// Opens the drawing popup and configures it with a fixed argument of 7 for the
				// sock step that follows.
				PopupChristmasDecoDrawing popupData = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupChristmasDecoDrawing) as PopupChristmasDecoDrawing;
				if(popupData)          
                {
					popupData.SetPopup(7);
                }
            }		
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasDrawButton)
			{
				PopupChristmasDecoDrawing popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupChristmasDecoDrawing;
				// Input is switched off while the popup draws. The tween of the next drawn step
				// turns the event system back on when it completes.
				MonoSingleton<UIManager>.Instance.DisableEventSystem();
				if (popupData)
				{
					popupData.OnClickDrawForTutorial();
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasDrawedObj)
			{
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasOKButton)
			{
				PopupChristmasDecoDrawing popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupChristmasDecoDrawing;
				if (popupData)
				{
					popupData.OnClickOK();
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasRewardBox)
			{
				PopupChristmasRewardBox popupData = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupChristmasRewardBox) as PopupChristmasRewardBox;
				if (popupData)
				{
					popupData.SetPopupForTutorial(1);
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasRewardBoxOpen)
			{
				PopupChristmasRewardBox popupData = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupChristmasRewardBox) as PopupChristmasRewardBox;
				if (popupData)
				{
					popupData.OnClickOpenForTutorial();
				}
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitChristmasRewardClaim)
			{
				PopupRewardItems popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupRewardItems;
				if (popupData)
				{
					popupData.OnPressClaim();
				}
			}
		}

		if (currentBlockerType == TutorialBlockerType.ValentineEvent)
        {
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitValentineSpin)
			{
				PopupValentineEventSpin popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupValentineEventSpin;
				if (popupData)
				{
					popupData.OnPressSpin();
				}
			}
		}

		if (currentBlockerType == TutorialBlockerType.GameFirstStart)
		{
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitFirstGameStart1)
			{
				// Presses the current level ball in the lobby, which makes the game-start popup
				// the next step points at.
				MonoSingleton<LobbyManager>.Instance.PressCurrentLevelball();
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitFirstGameStart2)
			{
				PopupGameStart popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGameStart;
				if (popupData)
				{
					popupData.OnEventButtonGamePlay();
				}
			}
		}
		if (currentBlockerType == TutorialBlockerType.CommonSeasonalEvent)
		{
			if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitCommonSeasonalEvent1)
			{
				// The popup opened here must survive the next step, which reads it from
				// PopupManager.CurrentPopup.
				closeAllPopuponStartTime = false;
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupCommonSeasonEventSpin);
			}
			else if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitCommonSeasonalEvent2)
			{
				PopupCommonSeasonEventSpin popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupCommonSeasonEventSpin;
				if (popupData)
				{
					popupData.OnPressSpin();
				}
			}
		}

		// When this passes the last step, the ProcessTutorialScript started below calls Complete.
		currentScriptIndex++;

		StartCoroutine(this.ProcessTutorialScript());
	}

	/// <summary>
	/// Plays the change-to-ad button effect on the step spin popup if it is on top, then sets the
	/// step spin tutorial step to 2 after 0.6 s whether the popup was found or not.
	/// </summary>
	private IEnumerator processStepSpinTutorialStep2()
	{
		PopupStepSpinReward popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupStepSpinReward;
		if (popupData)
		{
			popupData.ShowChangeToAdButtonEffect();
		}
		yield return new WaitForSeconds(0.6f);
		PopupStepSpinReward.tutorialStep = 2;
	}

	/// <summary>
	/// Maps a step type to the booster it concerns. Every type not listed maps to NONE, which the
	/// UseBooster calls check before acting. ProcessTutorialScript uses the result to find booster
	/// buttons, fill the in-game store and set the reward item; NextProcess uses it to grant
	/// boosters; OnPressMaskedButton uses it to trigger the tapped booster.
	/// </summary>
	private Booster.BoosterType GetBoosterTypeFromEventType(TutorialBlockerEventType eventType)
	{
		switch (eventType)
        {
			case TutorialBlockerEventType.BoosterHammerStorePopupBuyFree:
			case TutorialBlockerEventType.WaitBoosterHammerButton:
			case TutorialBlockerEventType.UseBoosterHammerButton:
			case TutorialBlockerEventType.UseBoosterHammer:
			case TutorialBlockerEventType.FinalGetHammer:
			case TutorialBlockerEventType.BoosterHammerWaitBuyingEffect:
				return Booster.BoosterType.Hammer;

			case TutorialBlockerEventType.BoosterCandyCranePopupBuyFree:
			case TutorialBlockerEventType.WaitBoosterCandyCraneButton:
			case TutorialBlockerEventType.UseBoosterCandyCraneButton:
			case TutorialBlockerEventType.UseBoosterCandyCrane:
			case TutorialBlockerEventType.BoosterCandyCraneWaitBuyingEffect:
			case TutorialBlockerEventType.FinalGetCrane:
				return Booster.BoosterType.CandyCrane;

			case TutorialBlockerEventType.BoosterCandyPackPopupBuyFree:
			case TutorialBlockerEventType.WaitBoosterCandyPackButton:
			case TutorialBlockerEventType.UseBoosterCandyPackButton:
			case TutorialBlockerEventType.UseBoosterCandyPack:
			case TutorialBlockerEventType.BoosterCandyPackWaitBuyingEffect:
			case TutorialBlockerEventType.FinalGetCandyPack:
				return Booster.BoosterType.CandyPack;

			case TutorialBlockerEventType.WaitBoosterShuffleButton:
				return Booster.BoosterType.Shuffle;

			case TutorialBlockerEventType.WaitPreBoosterButton:
				return Booster.BoosterType.PrePlusMove;

			default:
				return Booster.BoosterType.NONE;
		}
	}

	/// <summary>
	/// Shows one step. It calls Complete when there is no list or the index has reached its end.
	/// Otherwise it may close popups, loads the step, picks the target camera and scaler from the
	/// step's cameraType, and then lifts the popup block for one frame. Next it finds the target
	/// position by event type; some cases wait first for a popup, a scene or a tween, and message
	/// and self-advancing steps leave early. Finally it moves the cut-out and arrow onto the target
	/// and shrinks the cut-out from three times its size, with input off until the tween ends.
	/// </summary>
	private IEnumerator ProcessTutorialScript()
	{
		if (currentListBlockerScript == null || currentScriptIndex >= currentListBlockerScript.Count)
		{
			Complete();
			yield break;
		}

		if (closeAllPopuponStartTime)
		{
			MonoSingleton<PopupManager>.Instance.CloseAllPopup();
		}

		bool enableTweenCircle = true;
		// Fallback camera. It stays in use when the camera type has no case, and also for the
		// Gretel tree and Christmas tree types when that scene is not the current one.
		Camera targetCamera = CurrentCanvas.worldCamera;

		Vector2 targetPosition = Vector2.zero;
		// Default circle of 140x140, which the event-type cases below override.
		float targetCircleSizeW = 140;
		float targetCircleSizeH = 140;

		float targetOffsetX = 0.0f;
		float targetOffsetY = 0.0f;

		float arrowOffsetX = 0.0f;
		float arrowOffsetY = 0.0f;

		currentBlockerEventScriptData = currentListBlockerScript[currentScriptIndex];

		Booster.BoosterType boosterType = GetBoosterTypeFromEventType(currentBlockerEventScriptData.eventType);

		CanvasScaler fromCanvasScaler = null;
		switch (currentBlockerEventScriptData.cameraType)
		{
			case BlockerCameraType.GameUI:
			case BlockerCameraType.Game:
				targetCamera = GameMain.main.UIGameCamera;
				fromCanvasScaler = CPanelGameUI.Instance.GetComponent<CanvasScaler>();
				break;
			case BlockerCameraType.CoinCurrency:
				targetCamera = MonoSingleton<UIManager>.Instance.CoinCurrencyCamera;
				fromCanvasScaler = MonoSingleton<UIManager>.Instance.CoinCurrencyCamera.transform.parent.GetComponentInChildren<CanvasScaler>();
				break;
			case BlockerCameraType.Popup:
				targetCamera = MonoSingleton<PopupManager>.Instance.PopupCamera;
				fromCanvasScaler = MonoSingleton<PopupManager>.Instance.popupCanvasScaler;
				break;
			case BlockerCameraType.Lobby:
				targetCamera = MonoSingleton<LobbyManager>.Instance.LobbyCamera;
				fromCanvasScaler = MonoSingleton<LobbyManager>.Instance.GetComponent<CanvasScaler>();
				break;
			case BlockerCameraType.GretelsTree:
				if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.GretelsTree)
				{
					SceneGretelsTree sceneGretelsTreeData = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
					if (sceneGretelsTreeData)
					{
						targetCamera = sceneGretelsTreeData.UICamera;
						fromCanvasScaler = sceneGretelsTreeData.UICanvasScalar;
					}
				}
				break;
			case BlockerCameraType.ChristmasTree:
				if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.ChristmasTree)
				{
					SceneChristmasTree sceneChristmasTreeData = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneChristmasTree;
					if (sceneChristmasTreeData)
					{
						targetCamera = sceneChristmasTreeData.UICamera;
						fromCanvasScaler = sceneChristmasTreeData.UICanvasScalar;
					}
				}
				break;
		}

		// The canvas renders through the camera of the target's UI, so world positions read from
		// that UI land on the same place on screen.
		CurrentCanvas.worldCamera = targetCamera;

		if (fromCanvasScaler != null)
		{
			CurrentCanvasScaler.scaleFactor = fromCanvasScaler.scaleFactor;
			CurrentCanvasScaler.matchWidthOrHeight = fromCanvasScaler.matchWidthOrHeight;
			CurrentCanvasScaler.referenceResolution = fromCanvasScaler.referenceResolution;
		}

		// The current popup's block is lifted for one frame and then set again after the yield.
		// UIBlockAndDelay wraps its wait in the same pair of calls.
		MonoSingleton<PopupManager>.Instance.SetCurrentPopupBlock(false);

		yield return null;

		MonoSingleton<PopupManager>.Instance.SetCurrentPopupBlock(true);

		//select block position to target postion
		int boosterUiIndex = 0;
		switch (currentBlockerEventScriptData.eventType)
		{
			// Board targets live in the game camera's world. The slot position is turned into
			// viewport coordinates through Camera.main and back into world space through the
			// target camera, so a slot at viewport (0.5, 0.3) becomes the point the target camera
			// shows at (0.5, 0.3).
			case TutorialBlockerEventType.WaitTouch:
			case TutorialBlockerEventType.UseBoosterHammer:
			case TutorialBlockerEventType.UseBoosterCandyCrane:
			case TutorialBlockerEventType.UseBoosterCandyPack:
				++usedBoosterCount;
				targetPosition = BoardManager.main.GetSlotPosition(currentBlockerEventScriptData.boardX, currentBlockerEventScriptData.boardY);
				targetPosition = targetCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(targetPosition));
				break;

			// Leaves the target at zero. OnPressMaskedButton returns for this step without calling
			// NextProcess.
			case TutorialBlockerEventType.WaitTouchBoardDirection:
				break;

			case TutorialBlockerEventType.MessageEnableOverlapPopup:
			case TutorialBlockerEventType.Message:
				{
					// Hides the canvas and cut-out, blocks input for the step's delay, then opens
					// the tutorial message popup with the step's message key and NextProcess as
					// its callback. The coroutine ends here, so message steps draw no cut-out or
					// arrow.
					CurrentCanvas.enabled = false;
					MaskBlockerButton.gameObject.SetActive(false);
					MonoSingleton<UIManager>.Instance.DisableEventSystem();
					yield return new WaitForSeconds(currentBlockerEventScriptData.delay);
					MonoSingleton<UIManager>.Instance.EnableEventSystem();

					enableTweenCircle = false;

					bool enableOverlapPopup = false;
					if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.MessageEnableOverlapPopup)
					{
						enableOverlapPopup = true;
					}
					// Only the last argument varies: it is true for MessageEnableOverlapPopup
					// steps and false for plain Message steps.
					PopupTutorial popupTutorial = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupTutorialBlockerMessage, true, null, null, null, false, false, false, enableOverlapPopup) as PopupTutorial;
					popupTutorial.SetForceTutorialPopup(currentBlockerEventScriptData.nForceTutorialMessageKey, this.NextProcess);
				}

				yield break;
			case TutorialBlockerEventType.WaitBoosterHammerButton:
			case TutorialBlockerEventType.WaitBoosterCandyCraneButton:
			case TutorialBlockerEventType.WaitBoosterCandyPackButton:
			case TutorialBlockerEventType.UseBoosterHammerButton:
			case TutorialBlockerEventType.WaitBoosterShuffleButton:
			case TutorialBlockerEventType.UseBoosterCandyCraneButton:
			case TutorialBlockerEventType.UseBoosterCandyPackButton:
				// Targets the booster slot's centre in the portrait layout when the screen is
				// taller than wide, and in the landscape layout otherwise.
				boosterUiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(boosterType);
				
				if (Screen.width < Screen.height)
				{
					targetPosition = CPanelGameUI.Instance.varPortrait.boosterUI[boosterUiIndex].CenterPosition.position;
				}
				else
				{
					targetPosition = CPanelGameUI.Instance.varLandscape.boosterUI[boosterUiIndex].CenterPosition.position;
				}
				break;
			case TutorialBlockerEventType.WaitPreBoosterButton:
				// The popup is read before the 0.4 s wait and checked after it. If it is destroyed
				// in the meantime, Unity's bool check treats it as false and the target stays at
				// zero.
				PopupGameStart gameStartPopupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGameStart;
				yield return new WaitForSeconds(0.4f);
				if (gameStartPopupData && gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI != null && gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI.Length > 0)
				{
					targetPosition = gameStartPopupData.GetComponent<PreBoosterSetter>().preBoosterUI[0].transform.position;
				}
				break;

			case TutorialBlockerEventType.WaitStepSpinButton:
				PopupStepSpinReward popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupStepSpinReward;
				if(popupData)
                {
					// The spin button gets a larger 240x240 circle instead of the default.
					targetCircleSizeH = targetCircleSizeW = 240.0f;
					targetPosition = popupData.GetComponent<PopupStepSpinReward>().prevSpinButtonObj.transform.position;
				}
				break;
			case TutorialBlockerEventType.BoosterHammerStorePopupBuyFree:
			case TutorialBlockerEventType.BoosterCandyCranePopupBuyFree:
			case TutorialBlockerEventType.BoosterCandyPackPopupBuyFree:
				// Opens the in-game store for this step's booster and targets the popup centre,
				// moved by (-4, 12) canvas units. The arrow sits 150 units to the right of the
				// target.
				targetCircleSizeW = 515.0f;
				targetCircleSizeH = 140.0f;
				PopupInGameItemStore inGameItemStorePopup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInGameItemStore) as PopupInGameItemStore;
				inGameItemStorePopup.SetPopup(boosterType);
				targetPosition = inGameItemStorePopup.transform.position;
				targetOffsetX = -4.0f;
				targetOffsetY = 12.0f;
				arrowOffsetX = 150.0f;
				break;
			case TutorialBlockerEventType.FinalGetHammer:
			case TutorialBlockerEventType.FinalGetCrane:
			case TutorialBlockerEventType.FinalGetCandyPack:
				targetCircleSizeW = 400.0f;
				targetCircleSizeH = 400.0f;
				targetOffsetX = 0.0f;
				targetOffsetY = 22.0f;
				// Opens the reward popup for this booster with a count of 3, the same count
				// OnPressMaskedButton grants when this step is tapped. If the popup is not
				// returned, the target stays at zero.
				PopupRewardItems rewardPopup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
				int itemIndex = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex(boosterType);
				if (rewardPopup)
				{
					rewardPopup.SetData((ServerItemIndex)itemIndex, 3);
					targetPosition = rewardPopup.transform.position;
				}
				break;
			case TutorialBlockerEventType.UICoinCurrency:
				// Raises usedBoosterCount, which NextProcess reads for BuyCoin messages, and sets
				// the coin currency menu layer on. The free-coin path, the life step and the
				// five-move step each turn it off again. The target is the first Button found
				// under the coin currency camera's parent.
				++usedBoosterCount;
				MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
				targetCircleSizeW = 220.0f;
				targetCircleSizeH = 66.0f;
				arrowOffsetX = -35.0f;
				targetPosition = MonoSingleton<UIManager>.Instance.CoinCurrencyCamera.gameObject.transform.parent.gameObject.GetComponentInChildren<Button>().gameObject.transform.position;
				break;
			case TutorialBlockerEventType.WaitGetCoinFree:
				// Sets the coin tutorial flag and the ad source before opening the coin shop. The
				// vertical offset then depends on whether the popup reports a new user: 76 units
				// if so, 183 otherwise.
				PopupShopCoin.IsBuyCoinTutorial = true;
				AppEventManager.m_TempBox.adAccessedBy = AppEventManager.AdAccessedBy.Coin_Store_Popup;
				PopupShopCoin coinPopup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupShopCoin) as PopupShopCoin;
				targetCircleSizeW = 515.0f;
				targetCircleSizeH = 140.0f;
				targetPosition = coinPopup.transform.position;
				targetOffsetX = -4.0f;

				// Give time to calculate popup width
				yield return new WaitForEndOfFrame();

				if (PopupShopCoin.isNewUser)
				{
					targetOffsetY = 76;
				}
				else
				{
					targetOffsetY = 183;
				}
				
				arrowOffsetX = 150.0f;
				arrowOffsetY = 167.0f;
				break;
			case TutorialBlockerEventType.WaitGetLifeFree:
				// Turns the coin menu layer off and targets the buy-free button of the life shop
				// popup, if that popup is on top.
				MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
				targetCircleSizeW = 270.0f;
				targetCircleSizeH = 140.0f;
				PopupShopLife lifePopup = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupShopLife;
				if (lifePopup)
				{
					targetPosition = lifePopup.buttonBuyFree.transform.position;
				}
				break;
			case TutorialBlockerEventType.WaitGet5MoveFree:
				// Opens the game-over popup whose type GameMain chooses, then waits for that
				// popup's tween-in time plus 0.1 s so the free five-move button is in its final
				// place. This path requires the opened popup to be a PopupGameOver.
				PopupGameOver gameOverPopup = MonoSingleton<PopupManager>.Instance.Open(GameMain.main.GetGameOverPoupupType(), false) as PopupGameOver;
				MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
				targetCircleSizeW = 360.0f;
				targetCircleSizeH = 140.0f;

				yield return new WaitForSeconds(gameOverPopup.tweenValueInTime + 0.1f);
				targetPosition = gameOverPopup.ObjFree5Move.transform.position;
				break;
			case TutorialBlockerEventType.BoosterHammerWaitBuyingEffect:
			case TutorialBlockerEventType.BoosterCandyCraneWaitBuyingEffect:
			case TutorialBlockerEventType.BoosterCandyPackWaitBuyingEffect:
				// A step with no user action. It waits for the purchase effect, refreshes the
				// booster counts and advances by itself; NextProcess starts the next step, so
				// this step draws no cut-out.
				yield return new WaitForSeconds(currentBlockerEventScriptData.delay);
				CPanelGameUI.Instance.UpdateTextBoosterCount();
				NextProcess();
				yield break;
			case TutorialBlockerEventType.WaitGoGretelsTreeInLobby:
				// Looks the button up by its full scene path, so renaming or moving any object on
				// that path leaves the target at zero.
				GameObject goGretelsTreeBtn = GameObject.Find("SceneLobby/UILobby/BottomIcons/ButtonGretelsTree/Btn_bg");
				if (goGretelsTreeBtn)
				{
					targetPosition = goGretelsTreeBtn.transform.position;
				}
				break;
			case TutorialBlockerEventType.WaitGretelsTreeSceneLoad:
				// Polls every frame until the scene is no longer the lobby, then waits 0.4 s more.
				// After that it grants the water cost of the first grow step and the planting cost
				// of the first tree, in dictionary order, with ListViewOrder 1.
				while (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.4f);
				{
					TreeObjectSpecData data = null;
					foreach (TreeObjectSpecData tempData in MonoSingleton<ServerDataTable>.Instance.m_dicTableTree.Values)
					{
						if (tempData.ListViewOrder == 1)
						{
							data = tempData;
							break;
						}
					}
					if(data != null)
                    {
						MonoSingleton<PlayerDataManager>.Instance.IncreaseWater(data.StepDatas[0].GrowWaterCost, AppEventManager.ItemEarnedBy.Initial_Water_for_New_Player);
						MonoSingleton<PlayerDataManager>.Instance.IncreaseStarCandy(data.PlantingCostValue, AppEventManager.ItemEarnedBy.Initial_Star_Candy_for_New_Player);
					}
				}
				// Advances after 0.1 s through Invoke by method name, so renaming NextProcess
				// breaks this silently. No cut-out is drawn for this step.
				Invoke("NextProcess", 0.1f);
				yield break;
			case TutorialBlockerEventType.WaitGretelsTreePlanOrGrowButton:
				SceneGretelsTree sceneBlocker = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
				if (sceneBlocker)
				{
					targetPosition = sceneBlocker.ButtonTreePlantOrGrow.transform.position;
				}
				break;
			case TutorialBlockerEventType.WaitGretelsCandyFocus:
				// Waits 0.4 s for the reward candy popup, then frames its candy image with a large
				// 700x700 circle.
				yield return new WaitForSeconds(0.4f);
				PopupGretelsRewardCandy popup = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGretelsRewardCandy;
				if (popup != null)
				{
					targetPosition = popup.candyImage.transform.position;
					targetCircleSizeW = 700;
					targetCircleSizeH = 700;
				}
				break;
			case TutorialBlockerEventType.WaitGretelsCandyOpenButton:
				PopupGretelsRewardCandy popup2 = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGretelsRewardCandy;
				if (popup2 != null)
				{
					targetPosition = popup2.openButtonObj.transform.position;
					targetCircleSizeW = 360;
					targetCircleSizeH = 200;
				}
				break;
			case TutorialBlockerEventType.WaitGretelsTreeGetLastFruit:
				SceneGretelsTree sceneBlocker2 = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
				if (sceneBlocker2)
				{
					// Fixed index 2 in the fruit buttons; OnPressMaskedButton presses the same
					// button.
					targetPosition = sceneBlocker2.ButtonFruits[2].transform.position;
				}
				break;
			case TutorialBlockerEventType.WaitGretelsTreeSelectTree:
				SceneGretelsTree gretelTreeScript = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
				if (gretelTreeScript)
				{
					// Presses plant-or-grow to open the tree list, and keeps input off while the
					// list appears. The target is the first list item, which OnPressMaskedButton
					// later buys. When the scene is not found, the target stays at zero and input
					// is left as it was.
					gretelTreeScript.OnPressButtonTreePlantOrGrow();
					MonoSingleton<UIManager>.Instance.DisableEventSystem();
					yield return new WaitForSeconds(0.4f);
					PopupTreeList popupListData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupTreeList;
					if (popupListData)
					{
						targetCircleSizeW = 160;
						targetCircleSizeH = 160;
						targetPosition = popupListData.listItems[0].transform.position;
					}
					yield return null;		// popup list reposition wait
					yield return new WaitForSeconds(0.5f);		// popup list tween wait
					MonoSingleton<UIManager>.Instance.EnableEventSystem();
				}
				break;
			case TutorialBlockerEventType.WaitChristmasSceneButton:
				// Targets lobby icon 11 with a 160x160 circle moved 40 units left.
				targetCircleSizeW = 160;
				targetCircleSizeH = 160;
				targetOffsetX = -40;
				targetPosition = MonoSingleton<LobbyManager>.Instance.listLobbyIcons[11].transform.position;
				break;
			case TutorialBlockerEventType.WaitChristmasSockButton:
				{
					// The Christmas steps each wait briefly, between 0.1 and 0.5 s, before reading
					// their popup or scene. When the expected object is missing, the target stays
					// at zero and the step shows the default circle.
					yield return new WaitForSeconds(0.5f);
					SceneChristmasTree sceneScript = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneChristmasTree;
					if (sceneScript)
					{
						targetCircleSizeW = 160;
						targetCircleSizeH = 160;
						targetPosition = sceneScript.decoObjs[6].transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitChristmasDrawButton:
				{
					yield return new WaitForSeconds(0.1f);
					PopupChristmasDecoDrawing popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupChristmasDecoDrawing;
					if (popupScript)
					{
						targetCircleSizeW = 360;
						targetCircleSizeH = 200;
						targetPosition = popupScript.drawButton.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitChristmasDrawedObj:
				{
					yield return new WaitForSeconds(0.1f);
					PopupChristmasDecoDrawing popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupChristmasDecoDrawing;
					if (popupScript)
					{
						targetCircleSizeW = 700;
						targetCircleSizeH = 700;
						targetPosition = popupScript.decoImageAfter.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitChristmasOKButton:
				{
					yield return new WaitForSeconds(0.1f);
					PopupChristmasDecoDrawing popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupChristmasDecoDrawing;
					if (popupScript)
					{
						targetCircleSizeW = 360;
						targetCircleSizeH = 200;
						targetPosition = popupScript.okButton.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitChristmasRewardBox:
                {
					yield return new WaitForSeconds(0.5f);
					SceneChristmasTree popupScript = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneChristmasTree;
					if (popupScript)
					{
						targetCircleSizeW = 360;
						targetCircleSizeH = 360;
						targetPosition = popupScript.rewardBoxImage.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitChristmasRewardBoxOpen:
				{
					yield return new WaitForSeconds(0.5f);
					PopupChristmasRewardBox popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupChristmasRewardBox;
					if (popupScript)
					{
						targetCircleSizeW = 360;
						targetCircleSizeH = 200;
						targetPosition = popupScript.openButton.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitChristmasRewardClaim:
				{
					yield return new WaitForSeconds(0.5f);
					PopupRewardItems popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupRewardItems;
					if (popupScript)
					{
						targetCircleSizeW = 360;
						targetCircleSizeH = 200;
						targetPosition = popupScript.claimButton.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitValentineSpin:
				{
					// Opens the Valentine spin popup and puts the arrow half a circle above the
					// target: 0 + 200 / 2 = 100 units. UIBlockAndDelay then lifts the popup block
					// for 0.7 s before the cut-out is drawn.
					PopupValentineEventSpin popupScript = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupValentineEventSpin) as PopupValentineEventSpin;
					if (popupScript)
					{
						targetCircleSizeW = 200;
						targetCircleSizeH = 200;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						targetPosition = popupScript.coinSpinButton.transform.position;

						yield return StartCoroutine(UIBlockAndDelay(0.7f));
					}
					break;
				}
			case TutorialBlockerEventType.WaitLovelyFriendRequest:
				{
					PopupLovelyFriend popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
					if (popupScript)
					{
						targetCircleSizeW = 200;
						targetCircleSizeH = 100;
						// Targets the popup centre moved by (119, 65). The arrow goes to (119, 65
						// + 100 / 2) = (119, 115).
						targetOffsetX = 119;
						targetOffsetY = 65;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						targetPosition = popupScript.transform.position;

						yield return StartCoroutine(UIBlockAndDelay(0.5f));
					}
					break;
				}
			case TutorialBlockerEventType.WaitLovelyFriendRequest2:
				{
					PopupLovelyFriend popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
					if (popupScript)
					{
						// This case does not set the target offsets; they are still 0 from the
						// start of the coroutine, so the arrow goes 50 units above the receive
						// toggle.
						targetCircleSizeW = 200;
						targetCircleSizeH = 100;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						targetPosition = popupScript.receiveToggle.transform.position;

						yield return StartCoroutine(UIBlockAndDelay(0.5f));
					}
					break;
				}
			case TutorialBlockerEventType.WaitLovelyFriendRequest3:
				{
					PopupLovelyFriend popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
					if (popupScript)
					{
						targetCircleSizeW = 200;
						targetCircleSizeH = 100;
						targetOffsetX = 119;
						targetOffsetY = 65;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						targetPosition = popupScript.transform.position;

						yield return StartCoroutine(UIBlockAndDelay(0.5f));
					}
					break;
				}
			case TutorialBlockerEventType.WaitFirstGameStart1:
				{
					SceneLobby sceneScript = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneLobby;
					if (sceneScript)
					{
						targetCircleSizeW = 120;
						targetCircleSizeH = 120;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						// Moves level ball 0 from the lobby map camera's frame into the target
						// camera's frame by a plain translation. A ball at (3, 5), a map camera at
						// (0, 2) and a target camera at (100, 0) give (103, 3).
						targetPosition = targetCamera.transform.position + MonoSingleton<LobbyManager>.Instance.GetLevelBall(0).transform.position - sceneScript.LobbyMapCamera.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitFirstGameStart2:
				{
					PopupGameStart popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGameStart;
					if (popupScript)
					{
						// Waits 0.5 s with the popup block lifted before reading the play button.
						yield return StartCoroutine(UIBlockAndDelay(0.5f));

						targetCircleSizeW = 280;
						targetCircleSizeH = 130;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						targetPosition = popupScript.buttonPlay.transform.position;
					}
					break;
				}
			case TutorialBlockerEventType.WaitCommonSeasonalEvent1:
				{
					GameObject icon = MonoSingleton<LobbyManager>.Instance.listLobbyIcons[15];
					if (icon)
					{
						yield return StartCoroutine(UIBlockAndDelay(0.5f));

						targetCircleSizeW = 130;
						targetCircleSizeH = 130;
						targetOffsetX = 0;
						targetOffsetY = 0;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						// Targets the first child of lobby icon 15 rather than the icon itself.
						targetPosition = icon.transform.GetChild(0).position;            
					}
					break;
				}
			case TutorialBlockerEventType.WaitCommonSeasonalEvent2:
				{
					PopupCommonSeasonEventSpin popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupCommonSeasonEventSpin;
					if (popupScript)
					{
						// Two waits: 0.2 s before reading the free spin button and 0.7 s after it,
						// each with the popup block lifted.
						yield return StartCoroutine(UIBlockAndDelay(0.2f));

						targetCircleSizeW = 200;
						targetCircleSizeH = 200;

						arrowOffsetX = targetOffsetX;
						arrowOffsetY = targetOffsetY + targetCircleSizeH / 2;

						targetPosition = popupScript.freeSpinButton.transform.position;

						yield return StartCoroutine(UIBlockAndDelay(0.7f));
					}
					break;
				}
		}

		// Shows the canvas again, which message steps had disabled.
		CurrentCanvas.enabled = true;

		// Bottom keeps the arrow's rest rotation and Top turns it 180 degrees. Any other side
		// keeps the rotation from the previous step.
		switch (currentBlockerEventScriptData.arrowDirection)
		{
			case Side.Right:
				ObjArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90f); 
				break;
			case Side.Left:
				ObjArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
				break;
			case Side.Bottom:
				ObjArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				break;
			case Side.Top:
				ObjArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
				break;
			default:
				break;
		}

		if (ObjArrow)
		{
			// The arrow stays hidden until the shrink tween completes.
			ObjArrow.SetActive(false);
		}

		if (targetCamera)
		{
			// Passes the target camera's layer to Utils.SetLayers for this object, so the blocker
			// shares the layer of the camera now set on the canvas.
			Utils.SetLayers(this.gameObject, targetCamera.gameObject.layer);
		}

		// Resetting the local position first gives every step the same starting point, whatever
		// the previous step left behind.
		MaskBlockerButton.transform.localPosition = Vector2.zero;

		//set block position to target postion
		{
			// The world position puts both objects on the target. The offsets are then added in
			// local space, so they are canvas units. For a free-buy store step the cut-out ends at
			// local (x - 4, y + 12).
			MaskBlockerButton.transform.position = ObjArrow.transform.position = targetPosition;
			MaskBlockerButton.transform.localPosition = new Vector3(MaskBlockerButton.transform.localPosition.x + targetOffsetX , MaskBlockerButton.transform.localPosition.y + targetOffsetY , 0);
		}

		// The arrow offset is applied in local canvas units on top of the arrow's target position.
		ObjArrow.transform.localPosition = new Vector3(ObjArrow.transform.localPosition.x + arrowOffsetX, ObjArrow.transform.localPosition.y + arrowOffsetY, 0);
		
		RectTransform rectSize = MaskBlockerButton.GetComponent<RectTransform>();
		float maxSize = Mathf.Min(CurrentCanvasScaler.referenceResolution.x, CurrentCanvasScaler.referenceResolution.y);
		// Starts at three times the final size; the default 140x140 circle begins at 420x420.
		rectSize.sizeDelta = new Vector2(targetCircleSizeW * 3, targetCircleSizeH * 3);

		if (enableTweenCircle)
		{
			// Shows the cut-out and blocks input, and disables the mask button. After the step's
			// delay the size tweens to its final value over 0.4 s with OutCubic easing. The
			// completion callback enables the button and input again and shows the arrow when the
			// step asks for it, so a tap is impossible for delay + 0.4 s.
			MaskBlockerButton.gameObject.SetActive(true);

			MonoSingleton<UIManager>.Instance.DisableEventSystem();

			//disable mask button
			Button btnBlocker = MaskBlockerButton.GetComponent<Button>();
			
			btnBlocker.enabled = false;

			rectSize.DOSizeDelta(new Vector2(targetCircleSizeW, targetCircleSizeH), 0.4f).
				SetEase(Ease.OutCubic).
				OnComplete(() =>
					{
						if (btnBlocker)
						{
							btnBlocker.enabled = true;
						}

						MonoSingleton<UIManager>.Instance.EnableEventSystem();

						if (ObjArrow && currentBlockerEventScriptData.isShowArrow)
						{
							ObjArrow.SetActive(true);
						}
					}).
				SetDelay(currentBlockerEventScriptData.delay);  //enable mask button after amination
		}
		else
		{
			MaskBlockerButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Lifts the current popup's block, waits waitTime seconds, then sets it again. Callers yield
	/// on it, so their step pauses for the same time.
	/// </summary>
	private IEnumerator UIBlockAndDelay(float waitTime)
	{
		MonoSingleton<PopupManager>.Instance.SetCurrentPopupBlock(false);
		yield return new WaitForSeconds(waitTime);
		MonoSingleton<PopupManager>.Instance.SetCurrentPopupBlock(true);
	}

	/// <summary>
	/// Draws a one-off cut-out over a given object without a step list. It locks orientation,
	/// places the mask on the target, shrinks it from 3 x targetSize to targetSize over 0.4 s and
	/// enables the button when done. It leaves IsTutorialPlaying, the index and the canvas camera
	/// untouched. Complete still releases the lock and calls onComplete.
	/// </summary>
	public void StartBlocker(TutorialBlockerType blockerType, GameObject objTarget, Camera srcCamera, Camera targetCamera, float targetSize , completeHandler onComplete)
	{
		Utils.DeviceOrientationLock(true);

		this.gameObject.SetActive(true);

		currentBlockerType = blockerType;
		OnComplete = onComplete;

		if (srcCamera != targetCamera)
		{
			// When the two cameras differ, the target's world position goes through the source
			// camera's viewport into the target camera's world, as board steps do.
			MaskBlockerButton.transform.position = targetCamera.ViewportToWorldPoint(srcCamera.WorldToViewportPoint(objTarget.transform.position));
		}
		else
		{
			MaskBlockerButton.transform.position = objTarget.transform.position;
		}

		// Zeroes the local z so the cut-out lies on the canvas plane after its world placement.
		MaskBlockerButton.transform.localPosition = new Vector3(MaskBlockerButton.transform.localPosition.x, MaskBlockerButton.transform.localPosition.y,0);
		RectTransform rectSize = MaskBlockerButton.GetComponent<RectTransform>();
		float maxSize = (Screen.width > Screen.height) ? Screen.width * 2 : Screen.height * 2;
		rectSize.sizeDelta = new Vector2(targetSize * 3, targetSize * 3);

		//Mask Button을 비활성화 함
		Button btnBlocker = MaskBlockerButton.GetComponent<Button>();
		btnBlocker.enabled = false;
		rectSize.DOSizeDelta(new Vector2(targetSize, targetSize), 0.4f).
				SetEase(Ease.OutCubic).
				OnComplete(() =>
				{
					btnBlocker.enabled = true;   //애니메이션 끝난 뒤 버튼 활성화
				});
	}

	/// <summary>
	/// Handles a tap on the cut-out. It disables the button first, so repeated taps do nothing
	/// until the next tween enables it again. It then leaves a Bugsnag breadcrumb naming the step,
	/// performs the step's action and calls NextProcess. Some cases return early instead: the
	/// booster-use board steps, the board-direction step, the free coin step, the candy-open step
	/// and the offline branches.
	/// </summary>
	public void OnPressMaskedButton()
	{
		if (MaskBlockerButton)
        {
			Button btnBlocker = MaskBlockerButton.GetComponent<Button>();
			btnBlocker.enabled = false;
		}

		if (currentBlockerEventScriptData != null)
		{
			// The breadcrumb records the step type, so crash reports show which tutorial step was
			// tapped last.
			Bugsnag.LeaveBreadcrumb("TutorialBlockerEvent:OnPressMaskedButton : " + currentBlockerEventScriptData.eventType);
			int boosterUiIndex = 0;

			switch (currentBlockerEventScriptData.eventType)
			{
				case TutorialBlockerEventType.UseBoosterHammerButton:
				case TutorialBlockerEventType.UseBoosterCandyCraneButton:
				case TutorialBlockerEventType.UseBoosterCandyPackButton:
					// Triggers the tapped booster in the layout that matches the current
					// orientation, the same way NextProcess does for shuffle.
					boosterUiIndex = MonoSingleton<PlayerDataManager>.Instance.GetBoosterUiIndexesFromBoosterType(GetBoosterTypeFromEventType(currentBlockerEventScriptData.eventType));

					//choose click booster ingame item ui index
					if (Screen.width < Screen.height)
					{
						if (GetBoosterTypeFromEventType(currentBlockerEventScriptData.eventType) != Booster.BoosterType.NONE)
						{
							CPanelGameUI.Instance.varPortrait.boosterUI[boosterUiIndex].UseBooster(true);
						}
					}
					else
					{
						if (GetBoosterTypeFromEventType(currentBlockerEventScriptData.eventType) != Booster.BoosterType.NONE)
						{
							CPanelGameUI.Instance.varLandscape.boosterUI[boosterUiIndex].UseBooster(true);
						}
					}
					break;
				case TutorialBlockerEventType.BoosterHammerStorePopupBuyFree:
				case TutorialBlockerEventType.BoosterCandyCranePopupBuyFree:
				case TutorialBlockerEventType.BoosterCandyPackPopupBuyFree:
					{
						// The item index comes from the enum's numeric value minus 3 and is also
						// added to EffectHammer. Reordering TutorialBlockerEventType or
						// SpawnStringEffectType therefore changes which effect and item are used.
						int itemIndex = (int)currentBlockerEventScriptData.eventType - 3;
						CPanelGameUI.Instance.ThrowPurchasedBoosterItemEffect(SpawnStringEffectType.EffectHammer + itemIndex, itemIndex, 1,
							AppEventManager.ItemEarnedBy.Initial_Items_When_Unlocked);
						getBoosterFreeCount = 1;
					}
					break;
				case TutorialBlockerEventType.FinalGetHammer:
				case TutorialBlockerEventType.FinalGetCrane:
				case TutorialBlockerEventType.FinalGetCandyPack:
					{
						// Same pattern, with 32 subtracted, for the final-get steps. It also
						// depends on both enums keeping their numeric order.
						int itemIndex = (int)currentBlockerEventScriptData.eventType - 32;
						CPanelGameUI.Instance.ThrowPurchasedBoosterItemEffect(SpawnStringEffectType.EffectHammer + itemIndex, itemIndex, 3,
							AppEventManager.ItemEarnedBy.Initial_Items_When_Unlocked);
						getBoosterFreeCount = 3;
					}
					break;
				case TutorialBlockerEventType.UseBoosterHammer:
				case TutorialBlockerEventType.UseBoosterCandyCrane:
				case TutorialBlockerEventType.UseBoosterCandyPack:
					// Board booster steps do not advance on a tap.
					return;
				case TutorialBlockerEventType.WaitTouchBoardDirection:
					return;
				case TutorialBlockerEventType.WaitGetCoinFree:
					// Offline, it closes all popups, turns off the coin menu layer and ends the
					// tutorial at once. Online, it shows loading and requests the free coins;
					// WaitNetworkBuyCoinTutorial handles the reply and advances, so nothing
					// advances here.
					if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable)
					{
						MonoSingleton<PopupManager>.Instance.CloseAllPopup();
						MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
						Complete();
					}
					else
					{
						MonoSingleton<UIManager>.Instance.ShowLoading();
						NetRequestControl.RequestBuyCoinTutorial(WaitNetworkBuyCoinTutorial);
					}
					return;
				case TutorialBlockerEventType.WaitGet5MoveFree:
					// Offline, it ends the tutorial. Online, it presses the free five-move button
					// on the game-over popup and then falls through to NextProcess.
					if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable)
					{
						MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
						Complete();
						return;
					}
					else
					{
						PopupGameOver gameOverPopup = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGameOver;
						if (gameOverPopup)
						{
							gameOverPopup.OnPressGetFree5Move();
						}
					}
					break;
				case TutorialBlockerEventType.WaitGetLifeFree:
					if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotReachable)
					{
						MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
						Complete();
						return;
					}
					else
					{
						PopupShopLife lifePopup = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupShopLife;
						if (lifePopup)
						{
							lifePopup.OnPressBuyFree();
						}
					}
					break;
				case TutorialBlockerEventType.WaitGoGretelsTreeInLobby:
					if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
					{
						// Uses the fixed lobby icon index 8 and only acts while the lobby is the
						// current scene.
						MonoSingleton<LobbyManager>.Instance.listLobbyIcons[8].GetComponent<LobbyIconSweetGarden>().OnPressButtonGretelsTree();
					}
					break;
				case TutorialBlockerEventType.WaitGretelsCandyOpenButton:
					{
						PopupGretelsRewardCandy popup = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupGretelsRewardCandy;
						if (popup != null)
						{
							popup.OnPressOpenForTutorial();
						}
						// After opening the candy, the cut-out grows to twice the longer screen
						// side, and the method returns without calling NextProcess.
						RectTransform rectSize = MaskBlockerButton.GetComponent<RectTransform>();
						float maxSize = (Screen.width > Screen.height) ? Screen.width * 2 : Screen.height * 2;
						rectSize.sizeDelta = new Vector2(maxSize, maxSize);
					}
					return;
				case TutorialBlockerEventType.WaitGretelsTreePlanOrGrowButton:
					if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.GretelsTree)
					{
						SceneGretelsTree sceneBlocker = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
						if (sceneBlocker)
                        {
							sceneBlocker.OnPressButtonTreePlantOrGrow();
                        }	
					}
					break;
				case TutorialBlockerEventType.WaitGretelsTreeGetLastFruit:
					if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.GretelsTree)
					{
						SceneGretelsTree sceneBlocker = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
						// Acts only when fruit button 2 exists and has a ButtonFruitReward. After
						// pressing it, the cut-out grows to twice the longer screen side, then
						// NextProcess runs.
						if (sceneBlocker && sceneBlocker.ButtonFruits[2])
						{
							ButtonFruitReward buttonFruitReward = sceneBlocker.ButtonFruits[2].GetComponent<ButtonFruitReward>();
							if (buttonFruitReward)
							{
								buttonFruitReward.OnPressReward();
								RectTransform rectSize = MaskBlockerButton.GetComponent<RectTransform>();
								float maxSize = (Screen.width > Screen.height) ? Screen.width * 2 : Screen.height * 2;
								rectSize.sizeDelta = new Vector2(maxSize, maxSize);
							}
						}
					}
					break;
				case TutorialBlockerEventType.WaitGretelsTreeSelectTree:
					PopupTreeList popupListData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupTreeList;
					if (popupListData)
					{
						// Buys the first item of the tree list, the one ProcessTutorialScript
						// framed.
						popupListData.listItems[0].GetComponent<ItemsTreeList>().OnPressBuy();
					}
					break;
				case TutorialBlockerEventType.WaitStepSpinButton:
					PopupStepSpinReward popupData = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupStepSpinReward;
					if (popupData)
					{
						popupData.GetComponent<PopupStepSpinReward>().OnPressSpin();
						// Marks the first step spin tutorial as done through ObscuredPrefs, but
						// only when the popup was found and spun.
						ObscuredPrefs.SetInt("StepSpinFirstTutorial", 1);
					}
					break;
				case TutorialBlockerEventType.WaitLovelyFriendRequest:
					{
						PopupLovelyFriend popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
						if (popupScript)
						{
							popupScript.OnClickRequestItemForTutorial();
						}
						break;
					}
				case TutorialBlockerEventType.WaitLovelyFriendRequest2:
					{
						PopupLovelyFriend popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
						if (popupScript)
						{
							popupScript.OnClickReceiveToggleForTutorial();
						}
						break;
					}
				case TutorialBlockerEventType.WaitLovelyFriendRequest3:
					{
						PopupLovelyFriend popupScript = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupLovelyFriend;
						if (popupScript)
						{
							popupScript.OnClickReceiveItemForTutorial();
						}
						break;
					}
			}
		}
		// Reached by every case that breaks, and also when no step is loaded.
		NextProcess();
	}

	/// <summary>
	/// Ends the tutorial. It clears the state and unlocks the orientation before calling the
	/// callback, so onComplete can start a new tutorial, with its own lock, right away.
	/// </summary>
	public void Complete()
	{
		IsTutorialPlaying = false;
		currentBlockerType = TutorialBlockerType.None;
		// Deactivating the object also stops any coroutine still running on it, since Unity stops
		// coroutines on an inactive GameObject.
		this.gameObject.SetActive(false);
		Utils.DeviceOrientationLock(false);

		if (OnComplete != null)
		{
			OnComplete();
		}
	}

	/// <summary>
	/// Handles the free-coin reply. It hides loading and takes a snapshot of the coin count;
	/// addCoin stays 0 unless the reply is valid. On a valid reply it sets the server's coin value,
	/// and the difference becomes addCoin: 100 before and 300 from the server gives 200. That
	/// difference is sent to analytics and to the coin effect. If the coin shop is still on top the
	/// effect plays and advances at its end; otherwise it advances directly.
	/// </summary>
	private void WaitNetworkBuyCoinTutorial(ResPacketControlBuyCoinTutorial res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		int beforeCoin = MonoSingleton<PlayerDataManager>.Instance.Coin;
		int addCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeCoin;

		if (null != res && false == res.IsError() && null != res.m_TUTORIAL_FREE_COIN && null != res.m_TUTORIAL_FREE_COIN.myinfo)
		{
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_TUTORIAL_FREE_COIN.myinfo.coin);
			addCoin = MonoSingleton<PlayerDataManager>.Instance.Coin - beforeCoin;
			MonoSingleton<PlayerDataManager>.Instance.myInfo.get_coin = res.m_TUTORIAL_FREE_COIN.myinfo.get_coin;
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo,
				beforeCoin, addCoin, MonoSingleton<PlayerDataManager>.Instance.Coin, AppEventManager.ItemEarnedBy.Initial_Coin_for_New_Player);
		}

		PopupShopCoin popupShopCoin = MonoSingleton<PopupManager>.Instance.CurrentPopup as PopupShopCoin;
		if (popupShopCoin)
		{
			// The effect starts from the first shop item, offset by (-165, 0), and ends in
			// TutorialFreeCoinGetCoinEffectEnd.
			MonoSingleton<UIManager>.Instance.ShowGetCoinEffect(
				popupShopCoin.listItem[0].transform,
				new Vector2(-165, 0),
				TutorialFreeCoinGetCoinEffectEnd,
				addCoin);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
			NextProcess();
		}
	}

	/// <summary>
	/// Runs when the coin effect ends. It turns the coin menu layer off, closes the coin shop if it
	/// is still the current popup, and advances to the next step.
	/// </summary>
	private void TutorialFreeCoinGetCoinEffectEnd()
	{
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
		if (MonoSingleton<PopupManager>.Instance.CurrentPopup != null && MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupShopCoin)
		{
			MonoSingleton<PopupManager>.Instance.CurrentPopup.OnEventClose();
		}

		NextProcess();
	}
}
