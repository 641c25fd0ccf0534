/*
 * Holds the player's game state in one singleton component: currencies kept as ObscuredInt, level
 * scores, friends, daily and spin rewards, league results, boosters and tree data, mirrored into
 * PlayerPrefs and ObscuredPrefs. Start loads local settings and timers, LoadDataAfterFBInitialized
 * then loads life, water, star candy and tree state, and server replies enter through SetUserInfo,
 * which fans out to SetGamePlayInfo, SetUserSpecInfo and the reward setters. Update counts down
 * three timers each frame, FixedUpdate turns elapsed time into refilled lives and water, and focus
 * loss or quit saves timers and flags an unfinished game.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using UnityEngine;
using JsonFx.Json;
using CodeStage.AntiCheat.ObscuredTypes;
	
//=======================================================
// 플레이어 정보 데이타 매니저 
//=======================================================
public class PlayerDataManager : MonoSingleton<PlayerDataManager>
{
	//=======================================================
	// Static 변수 모음 
	//=======================================================
	public static bool christmasCouponCheatIngame = false;
	public static bool isRejectCoinVideoPopup = false;
	public static bool isPressedByLeaguRankButton = false;
	public static int sequenceWinCount = 0;
	/// <summary>
	/// Read by CheckEnhancedBoosterPackCondition, which matches exact values rather than ranges.
	/// </summary>
	public static int sequenceFailCount = 0;
	/// <summary>
	/// Life count used when nothing is saved; LoadLifeData passes it as the ObscuredPrefs default.
	/// </summary>
	static readonly int DefaultLife = 5;
	public static readonly int DefaultBoosterCount = 0;
	public static readonly int DefaultMaxLifeCount = 5;
	/// <summary>
	/// Minutes per refilled life. RefreshLifeTime divides elapsed seconds by 60 and then by this
	/// value with integer division, so 95 minutes since lastLifeTick yields 3 lives, and the
	/// leftover 5 minutes are dropped when IncreaseLife resets the tick to now.
	/// </summary>
	public static readonly int LifeRefillTimeMin = 30;
	public static readonly int SpecificRewardItemMaxCount = 3;
	/// <summary>
	/// Starting cap copied into MaxBonusLevelKeyCount when the component is created.
	/// </summary>
	public static int DefaultMaxBonusLevelKeyCount = 12;
	public static int AutoIncreaseMaxBonusLevelKeyCount = 3;
	public static int PlayConditionBonusLevelKeyCount = 3;
	public static int BonusLevelKeyRefillTimeSec = 10;
	/// <summary>
	/// Water cap for timed refills; IncreaseWater clamps automatic gains to it but lets granted
	/// water go past it.
	/// </summary>
	public static readonly int DefaultMaxWaterCount = 3;
	/// <summary>
	/// Minutes per refilled water: 250 minutes elapsed gives 250 / 120 = 2 water with integer
	/// division.
	/// </summary>
	public static readonly int WaterRefillTimeMin = 120;
	public static bool existRecievingHeart = false;
	public static int firstGameLaunchTick;


	//=======================================================
	// Private static 변수 모음 
	//=======================================================
	// device
	private static string deviceID = string.Empty;	// 하드웨어 id

	// Key Values.
	private static readonly string KEY_DEVICE_ID = "Device";


	/// <summary>
	/// Loaded in Start from the PlayerPrefs key "token".
	/// </summary>
	public string RemotePushToken = string.Empty;
	public SystemLanguage SystemLanguage = SystemLanguage.English;

	//=======================================================
	// public member 변수 
	//=======================================================
	public bool isTitleMarked = false;

	/// <summary>
	/// Server-provided count; for players not counted as new, the interstitial and banner checks
	/// require it to be above zero.
	/// </summary>
	public int adsCount = 0;	// 광고 횟수 
	public bool IsLocalLogin = false;
	public List<PacketDataFriend> recommend_lovelyfriend_list = null;
	public PacketDataGuestInfo guestInfo = null;
	public int friendAcceptCount = 0;
	public bool SkippedLobbyPopup = false;
	public int extraStageLevel = 0;
	public bool playingExtraStage = false;
	/// <summary>
	/// Gate for the life refill in FixedUpdate; only LoadLifeData sets it, after lastLifeTick has
	/// been loaded, so refills are not computed from an unloaded tick.
	/// </summary>
	public bool LoadLife = false;
	/// <summary>
	/// Backing field for CheckedCanGetFreeLife; SetGamePlayInfo sets it from the tutorial data.
	/// </summary>
	bool canGetFreeLife = false;
	public bool CanGetFree5Move = false;
	public int eventType = 0;
	public float dropPercent = 0;
	public int isMove = 0;
	public int GameBuffID = 0;
	public int Maked2X2Candy = 0;
	public int SubscriptionIndex = 0;
	public int IsTodayRewardedCount = 0;
	public int interstitialShowCount = 0;
	public int eventSpinCount = 0;

	// 쿠폰
	private ObscuredInt coupon = 0;
	/// <summary>
	/// Obscured storage for coupon, score and cookie values; the public properties below convert to
	/// and from int.
	/// </summary>
	private ObscuredInt couponScore = 0;
	private ObscuredInt decoScore = 0;
	private ObscuredInt cookie = 0;
	public int tempCookieForReward = 0;

	// 재화
	private ObscuredInt coin = 0;

	public int gamePlayCountForInterstital = 0;

	/// <summary>
	/// Sum of star points over played levels. UpdateLevelScore adjusts it by the difference on
	/// improvement, SetGamePlayInfo takes the server total, and LoadLocalScoreAndStarPoint rebuilds
	/// it from the saved arrays.
	/// </summary>
	public int TotalStarPoint = 0;
	public int LastPlayedUnixTime = 0;			// 마지막 플레이 시간
	public int NeighborFriendsCount = 0;
	/// <summary>
	/// Compared with the neighbor_og value of the open graph reply; a larger server value triggers
	/// OpenGraph_UpFriends in WaitNetworkGameInfo.
	/// </summary>
	public int NeighborFriendsPart = 0;
	public int OGUse = 0;
	/// <summary>
	/// Reset to zero on a first clear and on clearing the current level in UpdateLevelScore, and by
	/// InitForAppEvent.
	/// </summary>
	public int MaxLevelFailCount = 0;				// 최고 레벨 실패 횟수

	/// <summary>
	/// Loaded from PlayerPrefs "CompleteRating" in Start; CanOpenRatingPopup sets it once.
	/// </summary>
	public bool completeRating = false;		//앱평가 완료 여부

	[Header("Ad")]
	public bool PlayWithItemsAfterAdWatching = false;

	/// <summary>
	/// First entry of the server help message list, or null when that list is missing or empty.
	/// </summary>
	public PacketDataUserFriendHelpData recvFriendHelpLevel;
	public bool isDoingFriendHelp = false;
	public string helpFriendFBID;
	public PacketDataUserDailyRewardStatus dailyRewardStatus;
	public PacketDataUserDailySpinRewardStatus dailySpinRewardStatus;
	/// <summary>
	/// Raised by RefreshWaterTime when water was credited and the caller asked for the popup flag;
	/// this class does not clear it.
	/// </summary>
	public bool IsShowAutoGetWaterEffect = false;

	/// <summary>
	/// Consecutive wins on the frontier level used by the move-reduction balance;
	/// IncreaseSequenceWinCountForReducingMove raises it and ResetSequenceWinCountForReducingMove
	/// clears it.
	/// </summary>
	public int sequenceWinCountForReducingMove = 0;
	public bool isDifficultyLevel = false;
	/// <summary>
	/// Level after the one where the win streak reached the server threshold; isDifficultyLevel is
	/// dropped when CurrentLevelNo equals it.
	/// </summary>
	private int CompetentLevel = 0;

	public int difficultyLevelFailCount = 0;

	public bool IsOpenedBuyBackPopup = false;

	public int ABTestBlockImageIndex = 0;
	public bool IsDoingABTestBlockImageV5 = false;

	int messageCount = 0;

	/// <summary>
	/// Scratch spans overwritten by each remaining-time query; they carry nothing between calls.
	/// </summary>
	private TimeSpan waterRemainTimeSpan;
	private bool loadedWater;
	/// <summary>
	/// Unix timestamp of the last bonus key processing: set to now in Start and replaced by the
	/// server's key_process_time when that is positive.
	/// </summary>
	public int LastBonusLevelKeyTick;
	public List<PacketDataBonusKeyInfo> BonusLevelKeys = new List<PacketDataBonusKeyInfo>();
	private TimeSpan lifeRemainTimeSpan;
	private TimeSpan bonusLevelKeyRemainTimeSpan;
	public bool IsIPad;
	public bool cheatSuperPower;
	public bool CanIGetLogSortingOrder;
	public bool[] markPreBooster;

	// viral / lucky letter
	public float newViralRemainTick;
	/// <summary>
	/// Set by StartLuckyLetter and cleared by EndLuckyLetter; lastLuckyLetterTick below is the Unix
	/// timestamp the lucky letter wait counts from.
	/// </summary>
	public bool isLuckyLetterMessageOn;
	private int lastLuckyLetterTick;
	private TimeSpan luckyLetterTimeSpan;
	/// <summary>
	/// Unix timestamp from which the viral condition wait is measured; reset by
	/// ResetViralConditionTick.
	/// </summary>
	private int lastViralConditionTick;
	private TimeSpan viralConditionRemainTimeSpan;
	/// <summary>
	/// Number of viral rounds already done; each one adds a server gap to both the viral and
	/// viral-condition waits.
	/// </summary>
	public int viralCount;
	public bool isViralMessageOn;

	// step spin
	public float stepSpinRemainTick;
	/// <summary>
	/// Reset to zero by StartStepSpinRemain and NextStepSpin.
	/// </summary>
	public int stepSpinCloseCount;

	/// <summary>
	/// Stars gained by the last UpdateLevelScore call; isNewClear tells whether that play was the
	/// first with stars on the level.
	/// </summary>
	public int addedStarCount;
	public bool isNewClear;

	// league
	private Action leagueResutCallBack;
	/// <summary>
	/// Result fetched by NetworkLeagueResult; status 0 sends CheckAndOpenLeagueResultPopup down the
	/// ranking path, any other status down the settlement path.
	/// </summary>
	public PacketDataLeagueResultItem leagueResultData;
	/// <summary>
	/// Up to three rewards chosen for the current league result; CheckAndOpenLeagueResultPopup
	/// fills them and WaitNetworkLeagueReward grants each one not None.
	/// </summary>
	private ServerItemIndex rewardKind_1;
	private ServerItemIndex rewardKind_2;
	private ServerItemIndex rewardKind_3;
	private int rewardCount_1;
	private int rewardCount_2;
	private int rewardCount_3;
	/// <summary>
	/// Unix timestamp when the league closes, computed as now plus the server's remaining seconds.
	/// </summary>
	public int LeagueClosingTime;
	public int leagueRisingCondition;

	/// <summary>
	/// Obscured counts behind LifeCount, WaterCount, StarCandyCount and CurrentTreeDepth.
	/// </summary>
	private ObscuredInt lifeCount;
	private ObscuredInt waterCount;
	private ObscuredInt starCandyCount;
	private ObscuredInt gretelsTreeDepth;
	/// <summary>
	/// Unix timestamps from which the next life and water refills are timed.
	/// </summary>
	private int lastLifeTick;
	private int lastWaterTick;

	/// <summary>
	/// Facebook friends by id; GetFacebookName falls back to fb_fname here after dicFriendName.
	/// </summary>
	public Dictionary<string, PacketDataAppFriend> dicFriendsInfo = new Dictionary<string, PacketDataAppFriend>();
	/// <summary>
	/// Best score and stars per normal level gid, rebuilt from server data or local arrays and
	/// updated by UpdateLevelScore.
	/// </summary>
	public Dictionary<int, PacketDataLevelInfo> dicPlayedLevelInfo = new Dictionary<int, PacketDataLevelInfo>();
	public Dictionary<string, string> dicFriendProfileUrl = new Dictionary<string, string>();
	public Dictionary<string, string> dicFriendName = new Dictionary<string, string>();
	public Dictionary<string, PacketDataFriend> lovelyFriend_list = new Dictionary<string, PacketDataFriend>();
	/// <summary>
	/// Server item key to a list of shop ids, parsed by SetUserSpecInfo from comma-separated
	/// strings; SelectBoosterToShake uses the first id as the price entry.
	/// </summary>
	public Dictionary<int, List<int>> dicBoosterItemList = new Dictionary<int, List<int>>();
	/// <summary>
	/// Bonus level results by gid, from the server's bonus_game data or from local clears.
	/// </summary>
	public Dictionary<int, PacketDataBonusLevelInfo> dicPlayedBonusLevelInfo = new Dictionary<int, PacketDataBonusLevelInfo>();
	public PacketDataGamePlayInfo myInfo = new PacketDataGamePlayInfo();
	/// <summary>
	/// Sent as the level in the no-more-lives event.
	/// </summary>
	public int lastPlayedLevel = -1;
	public bool IsFirstAppInstall = true;
	public DateTime lastLoginDateTime = DateTime.Now;
	public DateTime GameBuffEndDateTime = DateTime.Now;
	public PacketDataUserExtra userExtraInfo = new PacketDataUserExtra();

	/// <summary>
	/// UI slot order of in-game boosters; GetBoosterUiIndexesFromBoosterType turns a type into its
	/// slot index.
	/// </summary>
	[NonSerialized]
	public Booster.BoosterType[] enableBoosterIndexes = new Booster.BoosterType[] { Booster.BoosterType.Shuffle, Booster.BoosterType.Hammer, Booster.BoosterType.CandyCrane, Booster.BoosterType.CandyPack, Booster.BoosterType.PlayWithItem };
	/// <summary>
	/// UI slot order of pre-game boosters; Start sizes markPreBooster to one flag per entry.
	/// </summary>
	[NonSerialized]
	public Booster.BoosterType[] enablePreBoosterIndexes = new Booster.BoosterType[] { Booster.BoosterType.PrePlusMove, Booster.BoosterType.PreWhiteCandy, Booster.BoosterType.PreCandyPack };

	/// <summary>
	/// Shop package indexes, replaced from the server spec in SetUserSpecInfo.
	/// </summary>
	public int starterPackIdx = 18;
	public int lifePackIdx = 27;
	public int waterPackIdx = 41;
	public int starPackIdx = 45;
	public int treePackIdx = 49;
	public int subscriptionBuyIdx = 1;
	public int CurrentLeague = 1;
	public int leagueRank = -1;
	/// <summary>
	/// Assigned by SetInterstitalADTestGroup and stored under "InterstitialABType".
	/// </summary>
	public InterstitalADTestGroup interstitalADTestGroup = InterstitalADTestGroup.None;
	public string FbID = string.Empty;
	/// <summary>
	/// Life cap; replaced by the server's max_life in SetGamePlayInfo.
	/// </summary>
	public int MaxLifeCount = DefaultMaxLifeCount;
	public int MaxBonusLevelKeyCount = DefaultMaxBonusLevelKeyCount;
	public LocalDataDailyReward localDailyRewardStatus = new LocalDataDailyReward();
	public LocalDataDailySpinReward localDailySpinRewardStatus = new LocalDataDailySpinReward();
	public bool IsFirstPlayer = true;
	public bool IsFirstSession = true;

	[Header("AB Test")]
	public Sprite[] SpriteABTestBlockImageGroupB = new Sprite[6];

	/// <summary>
	/// Templates copied by InitBoosterList: the first sets the order in which SelectBoosterToShake
	/// compares counts, the second the order in which it checks prices when every count is zero.
	/// </summary>
	private Booster.BoosterType[] listBoosterInOrder = new Booster.BoosterType[] { Booster.BoosterType.Hammer, Booster.BoosterType.CandyCrane, Booster.BoosterType.CandyPack, Booster.BoosterType.Shuffle };
	private Booster.BoosterType[] listBoosterInPrice = new Booster.BoosterType[] { Booster.BoosterType.Shuffle, Booster.BoosterType.Hammer, Booster.BoosterType.CandyCrane, Booster.BoosterType.CandyPack };
	/// <summary>
	/// Working copies that RemoveItemInBoosterList shrinks; they stay empty until InitBoosterList
	/// runs.
	/// </summary>
	private List<Booster.BoosterType> curBoosterInOrder = new List<Booster.BoosterType>();
	private List<Booster.BoosterType> curBoosterInPrice = new List<Booster.BoosterType>();

	/// <summary>
	/// Seconds left before an interstitial may show, counted down in Update and reset by
	/// StartInterstitialAdRemain.
	/// </summary>
	public float interstitialAdRemainTick = 120f;
	/// <summary>
	/// Step spin position: values of 100 or more mark a multiplied chain, and the step itself is
	/// the value modulo 100.
	/// </summary>
	public int stepSpinCount = 1;
	public int currentMultiply = 1;
	public bool isStepSpinEnded = true;

	/// <summary>
	/// Shared by both friend-list builders; each clears it before use.
	/// </summary>
	private readonly StringBuilder strBuilder = new StringBuilder();

	// 로컬 저장 Key
	private readonly string KEY_EPISODE = "LocalEpisode";
	/// <summary>
	/// Prefixes joined with an index or the signed key to form per-slot keys, such as "Booster_"
	/// plus the booster index or the score header plus UserSignedKey.
	/// </summary>
	private readonly string KEY_HEADER_BOOSTER = "Booster_";
	private readonly string KEY_HEADER_BOOSTER_IS_FIRST = "IsBooster_";
	private readonly string KEY_HEADER_LEVEL_SCORE = "SC_";
	private readonly string KEY_HEADER_LEVEL_STAR = "ST_";
	private readonly string KEY_LEVEL = "LocalGid";
	private readonly string KEY_TITLE_LOADER_BUNDLE_NAME = "KEY_TITLE_LOADER_BUNDLE_NAME";
	private readonly string KEY_LIFE = "HeartCount";
	private readonly string KEY_LIFE_ON_FREE_LIFE = "OnFreeLife";
	private readonly string KEY_LIFE_TIME = "HeartTick";
	private readonly string KEY_LIFE_UNLIMIT_END_TIME = "UnlimitLifeEndTime";
	private readonly string KEY_OPTION_SOUND_BGM = "SoundBGM";
	private readonly string KEY_OPTION_SOUND_EFFECT = "SoundEffect";
	private readonly string KEY_STAR_CANDY = "StarCandyCount";
	private readonly string KEY_TREE_CODE = "TreeCode";
	private readonly string KEY_TREE_FRUITS = "OpenedTreeFruits";
	private readonly string KEY_TREE_STATUS = "TreeStatus";
	private readonly string KEY_GAME_BUFF_ID = "GameBuffID";
	private readonly string KEY_GAME_BUFF_END_TIME = "GameBuffTime";
	private readonly string KEY_DAILY_BONUS_LEVEL_DATE = "DailyBonusLevelDate";
	private readonly string KEY_DAILY_BONUS_LEVEL_HISTORY = "DailyBonusLevelHistory";
	private readonly string KEY_LEAGUE_RANKING_DATE = "LeagueRewardDate";
	private readonly string KEY_STEP_SPIN_DATE = "StepSpinDate";
	private readonly string KEY_UID = "UID";
	private readonly string KEY_UNLOCK_TREE_LIST = "TreeUnlock";
	private readonly string KEY_WATER = "WaterCount";
	private readonly string KEY_WATER_TIME = "WaterTick";

	public int CurrentEpisode = 1;
	public int CurrentLevelNo = 1;
	[HideInInspector]
	public int CurrentTreeCode = 1;
	[HideInInspector]
	public List<TreeFruitReward> OpenedTreeFruitsRewards = new List<TreeFruitReward>();
	/// <summary>
	/// Unlocked tree codes, saved as a JSON int array.
	/// </summary>
	public List<int> UnlockTreeList = new List<int>();
	/// <summary>
	/// Gift count per weekday for the daily bonus level; cleared at load when a new week is
	/// detected.
	/// </summary>
	[HideInInspector]
	public Dictionary<DayOfWeek, int> DailyBonusLevelHistory = new Dictionary<DayOfWeek, int>();
	public string titleLoaderBundleName = "title_loader_default";
	/// <summary>
	/// End of unlimited lives in local time; IsUnlimitLife compares it with DateTime.Now.
	/// </summary>
	public DateTime UnlimitLifeEndDateTime = DateTime.Now;
	public bool IsOnSoundBGM = true;
	public bool IsOnSoundEffect = true;
	/// <summary>
	/// Booster counts indexed by the integer value of Booster.BoosterType, saved one key per slot;
	/// 14 slots are allocated.
	/// </summary>
	[NonSerialized]
	public ObscuredInt[] BoosterCount = new ObscuredInt[14];
	/// <summary>
	/// Per-slot flag set by SaveDefaultBoosterReceive and included in the backup JSON.
	/// </summary>
	[NonSerialized]
	public ObscuredBool[] IsFirstBoosterReceived = new ObscuredBool[14];

	public bool IsNewMember                   { get; private set; }
													
	/// <summary>
	/// The signed key as received; UserSignedKey holds the decrypted part after the first colon and
	/// also suffixes the level score and star keys.
	/// </summary>
	public string UserSignedKeyEncrypt        { get; private set; }

	public string UserSignedKey               { get; private set; }

	
	/// <summary>
	/// Reports false until the game server login flag is set, whatever value was stored.
	/// </summary>
	public bool CheckedCanGetFreeLife
	{
		get
		{
			if (SceneTitle.IsGameServerLogined)
				return this.canGetFreeLife;
			else
				return false;
		}
		set { this.canGetFreeLife = value; }
	}

	public int Coupon
	{
		get { return (int)this.coupon; }
		set { this.coupon = value; }
	}

	public int CouponScore
	{
		get { return (int)this.couponScore; }
		set { this.couponScore = value; }
	}

	public int DecoScore
	{
		get { return (int)this.decoScore; }
		set { this.decoScore = value; }
	}

	public int Cookie
	{
		get { return (int)this.cookie; }
		set { this.cookie = value; }
	}

	/// <summary>
	/// The setter is private; inside the class only SetCoin assigns it.
	/// </summary>
	public int Coin
	{
		get { return (int)this.coin; }
		private set { this.coin = value; }
	}

	public int LifeCount
	{
		get { return (int)this.lifeCount; }
		private set { this.lifeCount = value; }
	}

	public int WaterCount
	{
		get { return (int)this.waterCount; }
		private set { this.waterCount = value; }
	}

	public int StarCandyCount
	{
		get { return (int)this.starCandyCount; }
		private set { this.starCandyCount = value; }
	}

	public int CurrentTreeDepth
	{
		get { return (int)this.gretelsTreeDepth; }
		private set { this.gretelsTreeDepth = value; }
	}

	/// <summary>
	/// Setting clamps to zero and, when the lobby scene is active, refreshes the lobby badge:
	/// hidden at zero or during the lobby icon UX test, otherwise shown with the count capped at
	/// 99, so 150 displays as "99".
	/// </summary>
	public int MessageCount
	{
		get { return this.messageCount; }
		set
		{
			messageCount = Mathf.Max(value, 0);
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
			{
				if (this.MessageCount <= 0)
				{
					MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					if (MonoSingleton<LobbyManager>.Instance.IsLobbyIconUXTest() == false)
					{
						if (this.MessageCount >= 99)
						{
							MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(true);
							MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.text = 99.ToString();
						}
						else
						{
							MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(true);
							MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.text = this.MessageCount.ToString();
						}
					}
					else // 로비 아이콘 UX 테스트 진행 시 숨김.
					{
						MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the countdown to viralWaitTick + viralTickGap * viralCount and turns the viral message
	/// on; with a wait of 600, a gap of 300 and two past rounds the countdown is 1200 seconds.
	/// </summary>
	public void StartNewViralRemain()
	{
		int time = MonoSingleton<ServerDataTable>.Instance.viralWaitTick + MonoSingleton<ServerDataTable>.Instance.viralTickGap * viralCount;
		this.newViralRemainTick = time;
		this.isViralMessageOn = true;
		AdServerOptionData.viralTimeAdsShown = false;
	}

	/// <summary>
	/// Turns the message off and either jumps viralCount to the server maximum or adds one round,
	/// which lengthens the next wait, then restarts the viral condition timer from now.
	/// </summary>
	public void EndNewViral(bool isEndForever)
	{
		this.isViralMessageOn = false;
		if (isEndForever)
		{
			viralCount = MonoSingleton<ServerDataTable>.Instance.maxViralCount;
		}
		else
		{
			viralCount++;
		}

		ResetViralConditionTick ();
	}

	/// <summary>
	/// Writes the countdown, message flag and round count and flushes ObscuredPrefs; called on
	/// focus loss and on quit.
	/// </summary>
	void SaveNewViralData()
	{
		ObscuredPrefs.SetFloat("NewViralRemianTick", this.newViralRemainTick);
		ObscuredPrefs.SetBool("isViralMessageOn", this.isViralMessageOn);
		ObscuredPrefs.SetInt("ViralCount", viralCount);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Only the round count is restored: the countdown is recomputed from it, so a restart begins
	/// the full wait again, and the message starts off.
	/// </summary>
	public void LoadNewViralData()
	{
		viralCount = ObscuredPrefs.GetInt ("ViralCount", 0);
		int time = MonoSingleton<ServerDataTable>.Instance.viralWaitTick + MonoSingleton<ServerDataTable>.Instance.viralTickGap * viralCount;
		this.newViralRemainTick = time;
		this.isViralMessageOn = false;
	}


	public float GetNewViralRemainTimeSec()
	{
		return this.newViralRemainTick;
	}

	/// <summary>
	/// Per-frame decrement clamped at zero, so callers can test for exactly zero.
	/// </summary>
	public void DecreaseNewViralRemainTimeSec()
	{
		newViralRemainTick -= Time.deltaTime;
		if (newViralRemainTick < 0f)
			newViralRemainTick = 0f;
	}

	/// <summary>
	/// Each frame advances the viral, step-spin and interstitial countdowns by the frame time.
	/// </summary>
	void Update()
	{
		DecreaseNewViralRemainTimeSec ();
		DecreaseStepSpinRemainTimeSec ();
		DecreaseInterstitialRemainTimeSec ();
	}

	/// <summary>
	/// Marks the message on and records now as the start of the lucky letter wait.
	/// </summary>
	public void StartLuckyLetter()
	{
		isLuckyLetterMessageOn = true;
		lastLuckyLetterTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		SaveLuckyLetterConditionData();
	}

	/// <summary>
	/// Persists "LuckyLetterEnd"; the stored tick is left as it was.
	/// </summary>
	public void EndLuckyLetter()
	{
		this.isLuckyLetterMessageOn = false;
		ObscuredPrefs.SetBool ("LuckyLetterEnd", true);
	}

	void SaveLuckyLetterConditionData()
	{
		ObscuredPrefs.SetInt ("LuckyLetterTick", this.lastLuckyLetterTick);
	}
	
	/// <summary>
	/// With nothing stored the tick defaults to now, so the first query after install reports the
	/// full wait.
	/// </summary>
	void LoadLuckyLetterConditionData()
	{
		this.lastLuckyLetterTick = ObscuredPrefs.GetInt ("LuckyLetterTick", Utils.ConvertToTimestamp (DateTime.UtcNow));
	}

	/// <summary>
	/// Remaining seconds are luckyWaitTick minus the seconds since lastLuckyLetterTick, floored at
	/// 0; a wait of 3600 with 4000 elapsed gives 0, with 1000 elapsed gives 2600.
	/// </summary>
	public int GetLuckyLetterRemainTimeSec()
	{
		this.luckyLetterTimeSpan = DateTime.UtcNow - Utils.UnixTimeStampToDateTime(this.lastLuckyLetterTick);
		int time = MonoSingleton<ServerDataTable>.Instance.luckyWaitTick;
		int val =  Mathf.Max(0, time - (int)this.luckyLetterTimeSpan.TotalSeconds);
		return val; 
	}

	/// <summary>
	/// Restarts the viral condition wait from now and persists the new tick.
	/// </summary>
	public void ResetViralConditionTick()
	{
		this.lastViralConditionTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		SaveViralConditionData();
	}

	void SaveViralConditionData()
	{
		ObscuredPrefs.SetInt ("ViralConditionTick", this.lastViralConditionTick);
	}
	
	void LoadViralConditionData()
	{
		this.lastViralConditionTick = ObscuredPrefs.GetInt ("ViralConditionTick", Utils.ConvertToTimestamp (DateTime.UtcNow));
	}

	/// <summary>
	/// Same floor-at-zero rule as the lucky letter, but the wait grows by viralConditionTickGap per
	/// viral round: a base of 1000, a gap of 500 and viralCount 2 give 2000 seconds from the last
	/// reset.
	/// </summary>
	public int GetViralConditionRemainTimeSec()
	{
		this.viralConditionRemainTimeSpan = DateTime.UtcNow - Utils.UnixTimeStampToDateTime(this.lastViralConditionTick);
		int time = MonoSingleton<ServerDataTable>.Instance.viralConditionWaitTick + MonoSingleton<ServerDataTable>.Instance.viralConditionTickGap * viralCount;
		int val =  Mathf.Max(0, time - (int)this.viralConditionRemainTimeSpan.TotalSeconds);
		return val; 
	}

//=================================================
public float GetInterstitialRemainTimeSec()
	{
		return this.interstitialAdRemainTick;
	}
	
	public void DecreaseInterstitialRemainTimeSec()
	{
		interstitialAdRemainTick -= Time.deltaTime;
		if (interstitialAdRemainTick < 0f)
			interstitialAdRemainTick = 0f;
	}

	/// <summary>
	/// Sets the countdown to the server's session start time.
	/// </summary>
	public void StartInterstitialAdRemain()
	{
		interstitialAdRemainTick = MonoSingleton<ServerDataTable>.Instance.InterstitialAdStartSessionTimeSec;
	}

// STEP SPIN ================================================
	public void SaveStepSpinData()
	{
		// Flushed immediately so the step spin state survives an unexpected exit.
		ObscuredPrefs.SetFloat("STEP_SPIN_REMAIN_TICK", stepSpinRemainTick);
		ObscuredPrefs.SetInt("STEP_SPIN_COUNT", stepSpinCount);
		ObscuredPrefs.SetInt("CURRENT_MULTIPLY", currentMultiply);
		ObscuredPrefs.SetBool("IS_STEP_SPIN_ENDED", isStepSpinEnded);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// With nothing saved the spin is treated as running at step 1, multiplier 1, with no wait.
	/// </summary>
	public void LoadStepSpinData()
	{
		this.stepSpinRemainTick = ObscuredPrefs.GetFloat ("STEP_SPIN_REMAIN_TICK", 0f);
		this.stepSpinCount = ObscuredPrefs.GetInt ("STEP_SPIN_COUNT", 1);
		this.currentMultiply = ObscuredPrefs.GetInt ("CURRENT_MULTIPLY", 1);
		this.isStepSpinEnded = ObscuredPrefs.GetBool ("IS_STEP_SPIN_ENDED", false);
	}

	public void EndStepSpin()
	{
		isStepSpinEnded = true;
		SaveStepSpinData();
	}

	/// <summary>
	/// The pause time is stored as a local-time string; without one, the default of an hour ago
	/// makes the elapsed time 60 minutes. When at least SessionTimeMinute has passed the spin
	/// restarts, and an open step spin reward popup is closed with the other popups and opened
	/// again.
	/// </summary>
	public void CheckAndInitStepSpin( )
	{
		string timeStamp = PlayerPrefs.GetString("LastPauseTimeForStepSpin", System.DateTime.Now.AddMinutes(-60).ToString());
		double elapsedMin = (DateTime.Now - Convert.ToDateTime(timeStamp)).TotalMinutes;
		if (elapsedMin >= MonoSingleton<ServerDataTable>.Instance.SessionTimeMinute)
		{
			StartStepSpinRemain();
			if (MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupEventStepSpinReward)
			{
				MonoSingleton<PopupManager>.Instance.CloseAllPopup(false);
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupEventStepSpinReward);
			}
		}
	}
	
	/// <summary>
	/// Returns the spin to step 1, multiplier 1, no wait, not ended, and persists it.
	/// </summary>
	public void StartStepSpinRemain()
	{
		stepSpinRemainTick = 0;
		stepSpinCount = 1;
		currentMultiply = 1;
		isStepSpinEnded = false;
		stepSpinCloseCount = 0;
		SaveStepSpinData();
	}

	/// <summary>
	/// Advances one step. A multiplied spin raises currentMultiply and adds 100 once to mark the
	/// chain; a plain spin resets the multiplier and strips the mark. From 3, multiplied gives 103
	/// and then 104 (step 4); a plain spin after that gives 4 and then 5. The spin ends when the
	/// step modulo 100 exceeds maxStepSpinCount.
	/// </summary>
	public void NextStepSpin(bool multiplied = false)
	{
		if (multiplied) 
		{
			currentMultiply++;
			if (stepSpinCount < 100)
				stepSpinCount += 100;
		}
		else 
		{
			currentMultiply = 1;
			stepSpinCount %= 100;
		}
		
		stepSpinCount++;
		stepSpinCloseCount = 0;
		
		if (stepSpinCount % 100 > MonoSingleton<ServerDataTable>.Instance.maxStepSpinCount) 
		{
			EndStepSpin();
			return;
		}
		
		// Reward table keys are taken as 1..Count; a key missing in that range is skipped. The wait
		// time is matched against the full count including any 100 offset.
		for (int i = 1; i <= MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.Count; i++) 
		{
			if (!MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward.ContainsKey(i))
				continue;
			if (MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i].step == MonoSingleton<PlayerDataManager>.Instance.stepSpinCount)
			{
				stepSpinRemainTick = MonoSingleton<ServerDataTable>.Instance.m_dicTableStepSpinReward[i].wait_time;
				break;
			} 
		}
		// If no table step matches, stepSpinRemainTick keeps its current value when saved.
		SaveStepSpinData();
	}

	public float GetStepSpinRemainTimeSec()
	{
		return this.stepSpinRemainTick;
	}

	public void DecreaseStepSpinRemainTimeSec()
	{
		stepSpinRemainTick -= Time.deltaTime;
		if (stepSpinRemainTick < 0f)
			stepSpinRemainTick = 0f;
	}

// ========================================================================================
	public void Start()
	{
		// Reads the stored first launch tick, defaulting to now, and writes it back so the value
		// is fixed from the first launch on.
		firstGameLaunchTick = PlayerPrefs.GetInt("FirstGameLaunchTick_2", Utils.ConvertToTimestamp(System.DateTime.Now));
		PlayerPrefs.SetInt("FirstGameLaunchTick_2", firstGameLaunchTick);

		Application.logMessageReceived += CaptureLog;

		LoadLuckyLetterConditionData();
		LoadNewViralData();
		LoadViralConditionData();

		LoadBoosterData();

		LoadOptionSound();
		LoadGameBuff();

		LoadLocalDailyRewardStatus();
		LoadLocalDailySpinRewardStatus();

		// IsFirstPlayer is read before MarkFirstPlay writes 0, so this session still sees true and
		// later launches see false.
		IsFirstPlayer = ( PlayerPrefs.GetInt("FirstPlay", 1) == 1 ? true : false );
		MarkFirstPlay();

		completeRating = ( PlayerPrefs.GetInt("CompleteRating", 0) == 1 ? true : false );

		// Must run before LoadDailyBounusLevelHistory, which needs the previous login time that
		// this call replaces in PlayerPrefs.
		LoadLastLoginDateTime();

		LoadABTestData();

		LoadTreeFruitsData();
		LoadUnlockTreeList();

		LoadDailyBounusLevelHistory();

		MonoSingleton<QuestManager>.Instance.LoadData();
		// Starting value for bonus key timing; SetBonusLevelKeyInfo replaces it with the server's
		// value when one is positive.
		LastBonusLevelKeyTick = Utils.ConvertToTimestamp(DateTime.UtcNow);

		// Applies the loaded sound options: BGM volume goes to 1 or 0, while effects are stopped
		// and muted only when they are off.
		if (IsOnSoundBGM)
			SoundManager.SetVolumeMusic(1.0f);
		else
			SoundManager.SetVolumeMusic(0.0f);
		if (IsOnSoundEffect == false)
		{
			SoundManager.StopSFX();
			SoundManager.Instance.offTheSFX = !IsOnSoundEffect;
		}
		
		RemotePushToken = PlayerPrefs.GetString("token", string.Empty);
		MonoSingleton<ServerDataTable>.Instance.LoadTableSpecOption();

		markPreBooster = new bool[MonoSingleton<PlayerDataManager>.Instance.enablePreBoosterIndexes.Length];

		Dorteria.GDPR.PopupDorteriaGDPR.Instance.CheckGDPR(IsFirstPlayer, NetCommonData.GetStoreMarket(), GlobalSetting.ConfigData.AppVersion);
	}
	
	
	// 고정으로 업데이트 할 함수들
	void FixedUpdate()
	{
		// 생명시간 갱신.
		if (LoadLife && LifeCount < MaxLifeCount) 
		{
			// Lives refill only after LoadLifeData has run and only while below MaxLifeCount.
			RefreshLifeTime(AppEventManager.ItemEarnedBy.Timed_Replenish__x__While_Playing);
		}

		// Water refills also wait for LoadWaterData and for the tree content to be enabled.
		if (loadedWater && SceneGretelsTree.IsEnableContents() == true && WaterCount < DefaultMaxWaterCount)
		{
			RefreshWaterTime(AppEventManager.ItemEarnedBy.Timed_Replenish__x__While_Playing);
		}
	}

	/// <summary>
	/// Loads life and water, each of which credits refills earned while the app was closed, then
	/// star candy and tree status.
	/// </summary>
	public void LoadDataAfterFBInitialized()
	{
		LoadLifeData();
		LoadWaterData();
		LoadStarCandyData();
		LoadGretelsTreeStatus();
	}

	public void SetCoin(int _coin)
	{
		Coin = _coin;
	}
	
	/// <summary>
	/// Does nothing at zero lives or during unlimited lives. Dropping from a full count starts the
	/// refill clock now, since no timer runs while full.
	/// </summary>
	public void DecreaseLife(AppEventManager.PlayerAction playerAction, int gid = -1)
	{
		if (LifeCount > 0 && !IsUnlimitLife())
		{
			if(LifeCount == MaxLifeCount)
			{
				lastLifeTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
			}
			// 생명 감소.
			LifeCount--;
			SaveLifeData();
			
			MonoSingleton<AppEventManager>.Instance.SendAppEventLifeConsumed(playerAction, gid);

			// Reaching zero sends the zero-lives events, the day-zero ones only when the account
			// age is zero and the first-time one only while the first-zero flag is unset, and
			// clears SkippedLobbyPopup.
			if (LifeCount == 0)
			{
				int funnelStep = (int)AppEventManager.InitialLaunchFunnelStep.Zero_Lives;
				MonoSingleton<AppEventManager>.Instance.SendAppEventInitialLaunchFunnel(funnelStep, AppEventManager.InitialLaunchFunnelParameter.Level, gid);
				MonoSingleton<AppEventManager>.Instance.AppsFlyerAppEvent("no_more_lives", new Dictionary<string, string>());
				if (AppEventCommonParameters.GetDurationAfterAccountCreated() == 0)
				{
					MonoSingleton<AppEventManager>.Instance.AppsFlyerAppEvent("d0_no_more_lives", new Dictionary<string, string>());
					MonoSingleton<AppEventManager>.Instance.SendFBPredefinedAppEvent("fb_mobile_level_achieved");
				}

				if(!AppEventManager.m_TempBox.IsFirstLifeZero)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventFirstTimeNoMoreLives(gid);
				}
				MonoSingleton<AppEventManager>.Instance.SendAppEventLifeNoMoreLives(lastPlayedLevel);
				SkippedLobbyPopup = false;
			}
		}
	}

	/// <summary>
	/// The reported gain is capped at the room left: with 4 lives, a cap of 5 and 3 added, the
	/// event reports 1 and LifeCount becomes 5. Automatic refills restart the refill clock from
	/// now.
	/// </summary>
	public void IncreaseLife(int incLife, AppEventManager.ItemEarnedBy earnedBy, bool autoInc = false)
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventLifeEarned(LifeCount + incLife > MaxLifeCount ? MaxLifeCount - LifeCount : incLife, earnedBy);

		LifeCount = Mathf.Min(MaxLifeCount, LifeCount + incLife);
		if (autoInc)
		{
			lastLifeTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		}
		SaveLifeData();
	}
	
	/// <summary>
	/// Lives earned are whole refill periods since lastLifeTick; under 30 minutes yields nothing
	/// and leaves the tick alone. The lobby plays a sound when anything was added.
	/// </summary>
	void RefreshLifeTime(AppEventManager.ItemEarnedBy earnedBy)
	{
		int curNowTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		int incValue = (curNowTick - lastLifeTick) / 60 / LifeRefillTimeMin;
		if (incValue > 0)
		{
			IncreaseLife(incValue, earnedBy, true);
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
			{
				SoundSFX.Play(SFXIndex.GetLife);
			}
		}
	}
	
	/// <summary>
	/// Seconds until the next life: 1800 minus the seconds since lastLifeTick, floored at 0; 600
	/// seconds elapsed gives 1200.
	/// </summary>
	public int GetLifeRemainTimeSec()
	{
		this.lifeRemainTimeSpan = DateTime.UtcNow - Utils.UnixTimeStampToDateTime(lastLifeTick);

		return Mathf.Max(0, LifeRefillTimeMin * 60 - (int)lifeRemainTimeSpan.TotalSeconds);
	}

	/// <summary>
	/// Seconds until full: missing lives times 1800 minus elapsed seconds; with 2 missing and 600
	/// elapsed, 3000.
	/// </summary>
	public int GetLifeFullRemainTimeSec()
	{
		this.lifeRemainTimeSpan = DateTime.UtcNow - Utils.UnixTimeStampToDateTime(lastLifeTick);

		return Mathf.Max(0, (MaxLifeCount-LifeCount) * LifeRefillTimeMin * 60 - (int)lifeRemainTimeSpan.TotalSeconds);
	}
	
	
	/// <summary>
	/// Only extends: a grant ending no later than the current end is ignored. Lives are filled
	/// through IncreaseLife, whose clamp turns the MaxLifeCount increment into exactly the missing
	/// amount.
	/// </summary>
	void SetUnlimitLife(int timeSec, AppEventManager.ItemEarnedBy earnedBy)
	{
		// 기존 남아있는 시간이 받은 무제한 시간보다 작으면
		if( UnlimitLifeEndDateTime < DateTime.Now.AddSeconds(timeSec) )
		{
			// 종료 시간 갱신
			UnlimitLifeEndDateTime = DateTime.Now.AddSeconds(timeSec);
			// 무제한 아이템 받으면 max 개수로 늘림.
			if( LifeCount < MaxLifeCount )
			{
				IncreaseLife(MaxLifeCount, earnedBy);
			}
			SaveLifeData();
		}
	}

	/// <summary>
	/// Same whole-period rule as lives with 120-minute periods; checkGetWaterPopup makes a credited
	/// refill raise IsShowAutoGetWaterEffect.
	/// </summary>
	public void RefreshWaterTime(AppEventManager.ItemEarnedBy waterEarnedBy, bool checkGetWaterPopup = false)
	{
		int curNowTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		int incValue = (curNowTick - lastWaterTick) / 60 / WaterRefillTimeMin;

		if (incValue > 0)
		{
			IncreaseWater(incValue, waterEarnedBy, true);
			if (checkGetWaterPopup)
			{
				IsShowAutoGetWaterEffect = true;
			}
		}
	}

	/// <summary>
	/// Automatic gains stop at DefaultMaxWaterCount, restart the refill clock and report only what
	/// was added: from 2 water, a refill of 3 adds 1. Other gains are added uncapped and reported
	/// in full.
	/// </summary>
	public void IncreaseWater(int incWater, AppEventManager.ItemEarnedBy earnedBy, bool autoInc = false)
	{
		if (autoInc)
		{
			if(WaterCount >= DefaultMaxWaterCount)
				return;

			int beforeWater = WaterCount;
			WaterCount = Mathf.Min(DefaultMaxWaterCount, WaterCount + incWater);
			lastWaterTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
			incWater = Mathf.Min(DefaultMaxWaterCount, WaterCount - beforeWater);
			if (incWater > 0)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventWaterEarned(incWater, earnedBy);
			}
		}
		else 
		{
			this.WaterCount = this.WaterCount + incWater;
			if (incWater > 0)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventWaterEarned(incWater, earnedBy);
			}
		}
		SaveWaterData();
	}

	/// <summary>
	/// Ignored at zero water. Falling from the cap or above to below it starts the refill clock
	/// now; the count is floored at 0 and the water-use quest advances.
	/// </summary>
	public void DecreaseWater(int minusWaterCount)
	{
		if (WaterCount > 0)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeWaterConsumed(minusWaterCount);
			if (WaterCount >= DefaultMaxWaterCount && WaterCount - minusWaterCount < DefaultMaxWaterCount)
			{
				lastWaterTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
			}
			WaterCount = Mathf.Max(0, WaterCount - minusWaterCount);
			SaveWaterData();

			MonoSingleton<QuestManager>.Instance.Process(QuestType.GretelsTreeUseWater, false);
		}
	}

	/// <summary>
	/// Seconds to the next water: 7200 minus the seconds since lastWaterTick, floored at 0.
	/// </summary>
	public int GetWaterRemainTimeSec()
	{
		this.waterRemainTimeSpan = DateTime.UtcNow - Utils.UnixTimeStampToDateTime(lastWaterTick);
		return Mathf.Max(0, WaterRefillTimeMin * 60 - (int)waterRemainTimeSpan.TotalSeconds);
	}

	/// <summary>
	/// Seconds until the cap: missing water times 7200 minus elapsed seconds; 1 missing with 1000
	/// elapsed gives 6200.
	/// </summary>
	public int GetWaterFullRemainTimeSec()
	{
		this.waterRemainTimeSpan = DateTime.UtcNow - Utils.UnixTimeStampToDateTime(lastWaterTick);
		return Mathf.Max(0, (DefaultMaxWaterCount - WaterCount) * WaterRefillTimeMin * 60 - (int)waterRemainTimeSpan.TotalSeconds);
	}

	/// <summary>
	/// An empty stored value marks a first install. The previous login is kept in lastLoginDateTime
	/// before now is written back, as a local-time string parsed with the current culture.
	/// </summary>
	public void LoadLastLoginDateTime()
	{
		string lastLoginDateTimeString = PlayerPrefs.GetString("LastLoginDateTime", string.Empty);
		if( lastLoginDateTimeString == string.Empty )
		{
			IsFirstAppInstall = true;
			lastLoginDateTime = System.DateTime.Now;
		}
		else
		{
			IsFirstAppInstall = false;
			IsFirstSession = false;
			lastLoginDateTime = System.Convert.ToDateTime(lastLoginDateTimeString);
		}
		
		PlayerPrefs.SetString("LastLoginDateTime", System.DateTime.Now.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Stores 0 under "FirstPlay" so later launches read false.
	/// </summary>
	public void MarkFirstPlay()
	{
		if (IsFirstPlayer == true)
		{
			PlayerPrefs.SetInt("FirstPlay", 0);
		}
	}

	/// <summary>
	/// Taken from the static cache, then PlayerPrefs, and only when both are empty from
	/// SystemInfo.deviceUniqueIdentifier, which is then saved, so the id stays the same across
	/// launches.
	/// </summary>
	public static string GetDeviceID()
	{
		if (string.IsNullOrEmpty(deviceID))
		{
			deviceID = PlayerPrefs.GetString(KEY_DEVICE_ID, string.Empty);
		}

		if (string.IsNullOrEmpty(deviceID))
		{
			deviceID = SystemInfo.deviceUniqueIdentifier;

			PlayerPrefs.SetString(KEY_DEVICE_ID, deviceID);
		}

		return deviceID;
	}

	// =============================================================
	// Private functions.
	// =============================================================

	public void InitForAppEvent()
	{
		this.MaxLevelFailCount = 0;
	}
	
	/// <summary>
	/// Clears the Facebook friend caches; lovely friends are kept.
	/// </summary>
	public void InitFriendInfo()
	{
		this.dicFriendsInfo.Clear();
		this.dicFriendProfileUrl.Clear();
		this.dicFriendName.Clear();
	}

	public bool HasFriends()
	{
		if (this.dicFriendsInfo == null || this.dicFriendsInfo.Count == 0)
		{
			return false;
		}

		return true;
	}

	public bool HasLovelyFriends()
	{
		if (this.lovelyFriend_list == null || this.lovelyFriend_list.Count == 0)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Empty string for an unknown uid.
	/// </summary>
	public string GetFriendProfileURL(string uid)
	{
		if (this.dicFriendProfileUrl.ContainsKey(uid))
			return this.dicFriendProfileUrl[uid];

		return string.Empty;
	}

	/// <summary>
	/// The key arrives URL-escaped and encrypted; after unescaping and decrypting, the text between
	/// the first and second colon becomes UserSignedKey, and a decrypted string with no colon makes
	/// the index 1 lookup throw. The key is persisted, and Bugsnag gets the device id, Facebook
	/// name and FbID as its user.
	/// </summary>
	public void SetUserSignedKey(string signedKey)
	{
		var decryptedKey = dorteria.ServerProtocolEncryption.DecryptString(WWW.UnEscapeURL(signedKey));
		this.UserSignedKey = decryptedKey.Split(':')[1];
		this.UserSignedKeyEncrypt = signedKey;

		SaveUserSignedKey();

		Bugsnag.SetUser(PlayerDataManager.GetDeviceID(), FacebookManager.FBName, this.FbID);
	}

	/// <summary>
	/// Any non-zero value counts as new.
	/// </summary>
	public void SetIsNewMember(int newMember)
	{
		this.IsNewMember = newMember == 0 ? false : true;
	}

	/// <summary>
	/// Random.Range(0, 100) gives 0 to 99; dividing by 25 gives 0 to 3 with equal chance, so a roll
	/// of 60 selects group value 2. The group is stored under "InterstitialABType".
	/// </summary>
	private void SetInterstitalADTestGroup()
	{
		int rnd = UnityEngine.Random.Range (0,100);
		this.interstitalADTestGroup = (InterstitalADTestGroup)(rnd/25);

		PlayerPrefs.SetInt("InterstitialABType", (int)this.interstitalADTestGroup);
	}

	/// <summary>
	/// A player whose wdate is at or after the server's adTimeStamp counts as new.
	/// </summary>
	public bool IsNewUser()
	{
		bool retVal = false;
		if(MonoSingleton<PlayerDataManager>.Instance.myInfo.wdate >= MonoSingleton<ServerDataTable>.Instance.adTimeStamp)
			retVal = true;
		return retVal;
	}

	/// <summary>
	/// Payers never qualify. New users qualify on that alone, others only when adsCount is above
	/// zero; then the level must reach InterstitialAdStartLevel and the interstitial countdown must
	/// be at zero.
	/// </summary>
	public bool CheckInterstitialShowCondition()
	{
		bool retVal = false;

		// new user && Not isPayUser || Not new user && Not isPayUser && adsCount > 0
		if ((IsNewUser() && !IsPayUser()) || (!IsNewUser() && !IsPayUser() && adsCount > 0))
		{
			if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.InterstitialAdStartLevel && MonoSingleton<PlayerDataManager>.Instance.GetInterstitialRemainTimeSec() <= 0)
			{
				retVal = true;
			}
		}
		return retVal;
	}

	/// <summary>
	/// Same player eligibility as interstitials; the account must also be at least 7 days old and
	/// the server's bannerAdOn must be 1.
	/// </summary>
	public bool CheckBannerCondition()
	{
		bool retVal = false;
		
		// new user && Not isPayUser || Not new user && Not isPayUser && adsCount > 0
		if ((IsNewUser() && !IsPayUser()) || (!IsNewUser() && !IsPayUser() && adsCount > 0))
		{
			if (AppEventCommonParameters.GetDurationAfterAccountCreated() >= 7 && MonoSingleton<ServerDataTable>.Instance.bannerAdOn == 1)
			{
				retVal = true;
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Records a finished level. Gids above CurrentLevelNo only re-save the level position.
	/// Clearing the current level advances CurrentLevelNo, and the episode when the new number
	/// opens one, both clamped to server limits. Records are created or improved, gained stars feed
	/// TotalStarPoint and star candy, and a bonus level that became playable sends an unlock event.
	/// </summary>
	public void UpdateLevelScore(int gid, int score, int starPoint)
	{
		int increasedStarCount = 0;

		bool isCLearThisLevel = false;
		
		if (gid <= CurrentLevelNo)
		{
			if (gid == CurrentLevelNo)
			{
				isCLearThisLevel = true;

				if (MonoSingleton<AmazonMissionManager>.Instance.IsChallenging())
				{
					if(CurrentLevelNo == 30)
						MonoSingleton<AmazonMissionManager>.Instance.SetMissionComplete(MomentType.Clear30Level);

					if (CurrentLevelNo == 20 || CurrentLevelNo == 25)
					{
						MonoSingleton<AmazonMissionManager>.Instance.onChallengePopupInLobby = true;
					}
				}

				CurrentLevelNo++;
				// With N levels per episode, moving to level N+1, 2N+1 and so on starts the next
				// episode.
				if (CurrentLevelNo % LobbyManager.LEVEL_COUNT_BY_EPISODE == 1)
					CurrentEpisode++;

				CurrentEpisode = Mathf.Min(CurrentEpisode, ServerDataTable.LockedEpisodeNum);
				CurrentLevelNo = Mathf.Min(ServerDataTable.GetLimitLevel(), CurrentLevelNo);
			}

			// Bonus playability is captured before the stars change, so the loop after saving can
			// spot a bonus level that just unlocked.
			var episode = MapData.main.episode;
			bool[] chk = new bool[3];
			for (int i = 0; i < 3; i++)
			{
				var gidChk = this.GetBonusLevelGIDByIndex(episode, i);
				chk[i] = this.CanPlayBonusLevel(episode, gidChk);
			}
			
			// 새로운 기록 저장.
			if (dicPlayedLevelInfo.ContainsKey(gid) == false)
			{
				// The first record of a level counts all its stars as gained.
				PacketDataLevelInfo info = new PacketDataLevelInfo();
				info.gid = gid;
				info.best_score = score;
				info.star_point = starPoint;
				dicPlayedLevelInfo.Add(gid, info);
				TotalStarPoint += starPoint;
				LobbyManager.CanRewardHardLevel = true;
				MaxLevelFailCount = 0;

				increasedStarCount = starPoint;
				isNewClear = true;
			}
			else 
			{
				isNewClear = false;
				// A level stored with zero stars still counts as a new clear.
				if (dicPlayedLevelInfo[gid].star_point == 0)
				{
					isNewClear = true;
				}
				// 기록에 있는거보다 더 높으면 갱신
				if (dicPlayedLevelInfo[gid].best_score < score)
				{
					// Stars and score change only when the score beats the best: old 2 stars at
					// 5000 against a new 3 stars at 6000 adds 1 to TotalStarPoint and to
					// addedStarCount.
					if (dicPlayedLevelInfo[gid].star_point < starPoint)
					{
						increasedStarCount = starPoint - dicPlayedLevelInfo[gid].star_point;
					}

					TotalStarPoint -= dicPlayedLevelInfo[gid].star_point;
					TotalStarPoint += starPoint;

					// A better score marks isUpScore and, when logged in to Facebook, requests the
					// open graph friend data handled by the ResPacketOpenGraphFriends overload of
					// WaitNetworkGameInfo.
					MonoSingleton<FacebookManager>.Instance.isUpScore = true;
					if (MonoSingleton<FacebookManager>.Instance.IsLogin)
						NetRequestOpenGraphFriends.Request(NeighborFriendsCount, WaitNetworkGameInfo);
					dicPlayedLevelInfo[gid].best_score = score;
					dicPlayedLevelInfo[gid].star_point = starPoint;
					LobbyManager.CanRewardHardLevel = true;
				}
				else
				{
					LobbyManager.CanRewardHardLevel = false;
				}
			}

			addedStarCount = increasedStarCount;

			if (isCLearThisLevel)
			{
				MonoSingleton<PlayerDataManager>.Instance.MaxLevelFailCount = 0;

				// The lobby effect is requested only when the new level number is not a multiple
				// of the episode size and the level after it is not locked.
				if (CurrentLevelNo % LobbyManager.LEVEL_COUNT_BY_EPISODE > 0 && !ServerDataTable.IsLockedLevel(CurrentLevelNo + 1))
					LobbyManager.WaitStageClearLobbyEffect = true;
			}

			if (increasedStarCount > 0 && SceneGretelsTree.IsEnableContents())
			{
				IncreaseStarCandy(increasedStarCount, AppEventManager.ItemEarnedBy.Level_Clear_Reward);
			}

			SaveLocalScoreAndStarPoint();
			// Only the first bonus level that turned playable is reported; with the game server
			// logged in it also cancels the stage-clear lobby effect.
			for (int i = 0; i < 3; i++)
			{
				var gidChk = this.GetBonusLevelGIDByIndex(episode, i);
				if (!chk[i] && CanPlayBonusLevel(episode, gidChk))
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventBonusLevelUnlocked(this.GetBonusLevelGIDByIndex(episode, i),
					                                                                       this.GetClearedLevelCountInCurrentEpisode(episode), this.GetUnlockBonusLevelConditionStarCount(this.GetBonusLevelGIDByIndex(episode, i)), this.GetEpisodeStarPoint(episode));
					if (SceneTitle.IsGameServerLogined)
					{
						LobbyManager.WaitStageClearLobbyEffect = false;
					}
					break;
				}
			}

		}

		// The level position is saved even when the gid was ignored.
		SaveLevelPosition();
	}

	public int GetLevelScore(int gid)
	{
		if (dicPlayedLevelInfo.ContainsKey(gid))
			return dicPlayedLevelInfo[gid].best_score;

		return 0;
	}
	
	/// <summary>
	/// Normal levels are checked before bonus levels; 0 when the gid is in neither.
	/// </summary>
	public int GetLevelStarPoint(int gid)
	{
		if (dicPlayedLevelInfo.ContainsKey(gid))
			return dicPlayedLevelInfo[gid].star_point;
		else if (dicPlayedBonusLevelInfo.ContainsKey(gid))
			return dicPlayedBonusLevelInfo[gid].star_point;

		return 0;
	}

	/// <summary>
	/// Sums the stars of the episode's normal levels: with N levels per episode, episode 2 covers
	/// gids N+1 to 2N, and unplayed levels add 0.
	/// </summary>
	public int GetEpisodeStarPoint(int episode)
	{
		var star = 0;
		for (int level = 1; level <= MapData.LEVEL_NORMAL_COUNT_PER_EPISODE; level++)
			star += this.GetLevelStarPoint(MapData.LEVEL_NORMAL_COUNT_PER_EPISODE * (episode - 1) + level);
		
		return star;
	}
	
	
	/// <summary>
	/// Facebook name first, then the lovely friend name when the first is null or empty.
	/// </summary>
	public string GetTotalFriendName(string userID)
	{
		string _name = MonoSingleton<PlayerDataManager>.Instance.GetFacebookName(userID);
		if (string.IsNullOrEmpty(_name))
		{
			_name = MonoSingleton<PlayerDataManager>.Instance.GetLovelyFriendName(userID);
		}
		return _name;
	}
	
	/// <summary>
	/// Null for null input. The player's own uid yields the guest name followed by "(Me)", read
	/// from guestInfo; unknown ids give an empty string.
	/// </summary>
	public string GetLovelyFriendName(string userID)
	{
		if (userID == null)
			return null;
		
		if(string.Equals(userID , MonoSingleton<PlayerDataManager>.Instance.myInfo.uid))
		{
			return string.Format("{0}({1})", MonoSingleton<PlayerDataManager>.Instance.guestInfo.name, "Me");
		}
		else if(lovelyFriend_list.ContainsKey(userID))
		{
			return lovelyFriend_list[userID].name;
		}

		return string.Empty;
	}
	
	/// <summary>
	/// The player's own FbID maps to the logged-in Facebook name, then dicFriendName is tried, then
	/// dicFriendsInfo's fb_fname; empty when none match.
	/// </summary>
	public string GetFacebookName(string userID)
	{
		if (userID == null)
			return null;
		
		if(string.Equals(userID , FbID))
			return FacebookManager.FBName;
		else if( dicFriendName.ContainsKey(userID) )
		{
			return dicFriendName[userID];
		}
		else if( dicFriendsInfo.ContainsKey(userID))
			return dicFriendsInfo[userID].fb_fname;
		
		return string.Empty;
	}


	// 현재 진행중인 세션의 종료 날짜/시간을 가져옵니다.
	public static string GetSessionEndDateTimeString()
	{
		// Session times are local-time strings from DateTime.ToString in the current culture;
		// empty means none is stored.
		return PlayerPrefs.GetString("SessionEndDateTime", string.Empty);
	}

	// 현재 진행중인 세션의 종료 날짜/시간을 설정합니다.
	public static void SetSessionEndDateTimeString()
	{
		PlayerPrefs.SetString("SessionEndDateTime", System.DateTime.Now.ToString());
	}

	// 현재 진행중인 세션의 시작 날짜/시간을 가져옵니다.
	public static string GetSessionStartDateTimeString()
	{
		return PlayerPrefs.GetString("SessionStartDateTime", string.Empty);
	}

	// 현재 진행중인 세션의 시작 날짜/시간을 설정합니다.
	public static void SetSessionStartDateTimeString()
	{
		PlayerPrefs.SetString("SessionStartDateTime", System.DateTime.Now.ToString());
	}

	/// <summary>
	/// Replaces any running buff; the end is local now plus timeSec, and it is saved at once.
	/// </summary>
	public void SetGameBuff(int buff_id, int timeSec)
	{
		this.GameBuffID = buff_id;
		this.GameBuffEndDateTime = System.DateTime.Now.AddSeconds(timeSec);
		this.SaveGameBuff();
	}
	
	/// <summary>
	/// Zero unless the stored id is a game buff and its end is still ahead; otherwise the whole
	/// seconds left.
	/// </summary>
	public int RemainGameBuffTimeSec()
	{
		if( ServerDataTable.IsGameBuff( (ServerItemIndex)GameBuffID ) && System.DateTime.Now < GameBuffEndDateTime )
		{
			return (int)(GameBuffEndDateTime - System.DateTime.Now).TotalSeconds;
		}
		
		return 0;
	}
	
	public bool IsActiveGameBuff()
	{
		if( RemainGameBuffTimeSec() > 0 )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Skipped when the local status is null. On a received reward both the reward time and the
	/// next-reward base are set to UTC now, so the buff and next-reward timers count from this
	/// moment.
	/// </summary>
	void SaveLocalDailyRewardStatus(bool recvReward = false)
	{
		if(localDailyRewardStatus != null)
		{
			if (recvReward)
			{
				localDailyRewardStatus.rewardDateTime = DateTime.UtcNow;

				// 다음 출석체크 시간은 방금 받았으므로 NOW로 설정
				localDailyRewardStatus.nextDateTime = DateTime.UtcNow;
			}
			
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("daily_reward", UnityEngine.JsonUtility.ToJson(localDailyRewardStatus));

		}
	}
	
	/// <summary>
	/// Shrinks buff_time by the seconds since the stored reward time, or zeroes it once that much
	/// time has passed. Without saved data both base times are set to UTC now.
	/// </summary>
	void LoadLocalDailyRewardStatus()
	{
		string timeGetJsonString = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("daily_reward", string.Empty);

		if(!string.IsNullOrEmpty(timeGetJsonString))
		{
			localDailyRewardStatus = JsonUtility.FromJson<LocalDataDailyReward>(timeGetJsonString);

			TimeSpan betweenTime = DateTime.UtcNow - localDailyRewardStatus.rewardDateTime;
			if(betweenTime.TotalSeconds >= localDailyRewardStatus.buff_time)
			{
				localDailyRewardStatus.buff_time = 0;
			}
			else
			{
				localDailyRewardStatus.buff_time = localDailyRewardStatus.buff_time - (int)betweenTime.TotalSeconds;
			}
		}
		else
		{
			localDailyRewardStatus.rewardDateTime = DateTime.UtcNow;
			localDailyRewardStatus.nextDateTime = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Null data leaves everything as is. The server fields are copied into the local status and
	/// reward_count is looked up from the buff id before saving.
	/// </summary>
	public void SetDailyRewardStatus(PacketDataUserDailyRewardStatus data, bool recvReward = false)
	{
		if(data != null)
		{
			dailyRewardStatus = data;
			localDailyRewardStatus.gain = dailyRewardStatus.gain;
			localDailyRewardStatus.days = dailyRewardStatus.days;
			localDailyRewardStatus.buff_id = dailyRewardStatus.buff_id;
			localDailyRewardStatus.buff_time = dailyRewardStatus.buff_time;
			localDailyRewardStatus.next_date = dailyRewardStatus.next_date;
			localDailyRewardStatus.reward_count = MonoSingleton<ServerDataTable>.Instance.GetDailyRewardBuffCountFromIID(data.buff_id);

			SaveLocalDailyRewardStatus(recvReward);
		}
	}

	/// <summary>
	/// buff_time minus the seconds since rewardDateTime, or 0 once passed: 3600 with 1000 elapsed
	/// gives 2600.
	/// </summary>
	public int RemainDailyRewardBuffTimeSec()
	{
		TimeSpan betweenTime = DateTime.UtcNow - localDailyRewardStatus.rewardDateTime;

		// 지속 시간이 만료되었으면 0을 반환
		if(betweenTime.TotalSeconds >= localDailyRewardStatus.buff_time)
			return 0;

		return localDailyRewardStatus.buff_time - (int)betweenTime.TotalSeconds;
	}

	/// <summary>
	/// Seconds until the next daily reward, next_date measured from nextDateTime; 0 means it can be
	/// claimed.
	/// </summary>
	public int RemainDailyRewardNextTimeSec()
	{
		TimeSpan betweenTime = DateTime.UtcNow - localDailyRewardStatus.nextDateTime;
		
		// 다음 출석까지의 시간이 만료되었으면(출석 가능 시간이 되었으면) 0을 반환
		if(betweenTime.TotalSeconds >= localDailyRewardStatus.next_date)
			return 0;
		
		return localDailyRewardStatus.next_date - (int)betweenTime.TotalSeconds;
	}

	/// <summary>
	/// Active only past DailyBonusStartLevel, only for the six buff item ids, and only while gain
	/// equals Receivable with buff time left.
	/// </summary>
	public bool IsActiveDailyRewardBuffItem()
	{
		if (CurrentLevelNo <= MonoSingleton<ServerDataTable>.Instance.DailyBonusStartLevel)
			return false;

		switch (localDailyRewardStatus.buff_id)
		{
		case (int)ServerItemIndex.BuffCandyBomb:
		case (int)ServerItemIndex.BuffHBomb:
		case (int)ServerItemIndex.BuffVBomb:
		case (int)ServerItemIndex.BuffSimpleBomb:
		case (int)ServerItemIndex.BuffRainbowBomb:
		case (int)ServerItemIndex.BuffMoveP1:
			if(localDailyRewardStatus.gain == (int)DailyRewardStatus.Receivable && RemainDailyRewardBuffTimeSec() > 0)
				return true;
			break;
		default:
			return false;
		}
		
		return false;
	}

//
//	Spin part.
//

	void SaveLocalDailySpinRewardStatus(DateTime nextRewardDateTime, bool recvReward = false)
	{
		// The reward time is also stored as a separate double timestamp, which
		// LoadLocalDailySpinRewardStatus reads back over the JSON value.
		if(this.localDailySpinRewardStatus != null)
		{
			if (recvReward)
			{
				localDailySpinRewardStatus.rewardDateTime = DateTime.Now;
				localDailySpinRewardStatus.nextDateTime = nextRewardDateTime;
			}

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("daily_spin_reward", UnityEngine.JsonUtility.ToJson(localDailySpinRewardStatus));
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetDouble("daily_spin_reward_date", Utils.ConvertToTimestampDouble(localDailySpinRewardStatus.rewardDateTime));
		}
	}
	
	/// <summary>
	/// Restores the saved status and its reward time from the separate key, then reduces
	/// active_time by the seconds since that reward, down to 0. Without saved data only
	/// nextDateTime is set to now.
	/// </summary>
	void LoadLocalDailySpinRewardStatus()
	{
		string timeGetJsonString = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("daily_spin_reward", string.Empty);
		
		if(!string.IsNullOrEmpty(timeGetJsonString))
		{
			localDailySpinRewardStatus = UnityEngine.JsonUtility.FromJson<LocalDataDailySpinReward>(timeGetJsonString);
			localDailySpinRewardStatus.rewardDateTime = Utils.UnixTimeStampToDateTime(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetDouble("daily_spin_reward_date", 0));
			// The wait of left_time is counted again from now, so time spent closed does not
			// shorten it.
			localDailySpinRewardStatus.nextDateTime = DateTime.Now;

			TimeSpan betweenTime = DateTime.Now - localDailySpinRewardStatus.rewardDateTime;
			if(betweenTime.TotalSeconds >= localDailySpinRewardStatus.active_time)
			{
				localDailySpinRewardStatus.active_time = 0;
			}
			else
			{
				localDailySpinRewardStatus.active_time = localDailySpinRewardStatus.active_time - (int)betweenTime.TotalSeconds;
			}
		}
		else
		{
			localDailySpinRewardStatus.nextDateTime = DateTime.Now;
		}
	}

	/// <summary>
	/// Copies the server spin status and its reward count, then saves with local now as the
	/// next-reward base, which is applied only when recvReward is set.
	/// </summary>
	public void SetDailySpinRewardStatus(PacketDataUserDailySpinRewardStatus data, bool recvReward = false)
	{
		if(data != null)
		{
			this.dailySpinRewardStatus = data;
			localDailySpinRewardStatus.gain = dailySpinRewardStatus.gain;
			localDailySpinRewardStatus.rid = dailySpinRewardStatus.rid;
			localDailySpinRewardStatus.reward_type = dailySpinRewardStatus.reward_type;
			localDailySpinRewardStatus.active_time = dailySpinRewardStatus.active_time;
			localDailySpinRewardStatus.left_time = dailySpinRewardStatus.left_time;
			localDailySpinRewardStatus.reward_count = MonoSingleton<ServerDataTable>.Instance.GetDailySpinRewardBuffCountFromIID(data.rid);
			SaveLocalDailySpinRewardStatus(DateTime.Now, recvReward);
		}
	}
	
	/// <summary>
	/// Spin timers use the local clock on both the save and the read side, while the daily reward
	/// timers use UTC.
	/// </summary>
	public int RemainDailySpinRewardBuffTimeSec()
	{
		TimeSpan betweenTime = DateTime.Now - localDailySpinRewardStatus.rewardDateTime;
		
		// 지속 시간이 만료되었으면 0을 반환
		if(betweenTime.TotalSeconds >= localDailySpinRewardStatus.active_time)
			return 0;
		
		return localDailySpinRewardStatus.active_time - (int)betweenTime.TotalSeconds;
	}
	
	public int RemainDailySpinRewardNextTimeSec()
	{
		TimeSpan betweenTime = DateTime.Now - localDailySpinRewardStatus.nextDateTime;
		
		// 다음 출석까지의 시간이 만료되었으면(출석 가능 시간이 되었으면) 0을 반환
		if(betweenTime.TotalSeconds >= localDailySpinRewardStatus.left_time)
			return 0;
		
		return localDailySpinRewardStatus.left_time - (int)betweenTime.TotalSeconds;
	}
	
	/// <summary>
	/// Same gates as the daily buff, but the item id comes from the spin table entry matching the
	/// stored rid; no entry means inactive.
	/// </summary>
	public bool IsActiveDailySpinRewardBuffItem()
	{
		if (CurrentLevelNo <= MonoSingleton<ServerDataTable>.Instance.DailyBonusStartLevel)
			return false;
		
		PacketDataTableDailySpinReward dailySpinRewardStatus = GetDailySpinRewardBuffItemData();
		if (dailySpinRewardStatus != null) {
			switch (dailySpinRewardStatus.item_idx)
			{
			case (int)ServerItemIndex.BuffCandyBomb:
			case (int)ServerItemIndex.BuffHBomb:
			case (int)ServerItemIndex.BuffVBomb:
			case (int)ServerItemIndex.BuffSimpleBomb:
			case (int)ServerItemIndex.BuffRainbowBomb:
			case (int)ServerItemIndex.BuffMoveP1:
				if (localDailySpinRewardStatus.gain == (int)DailyRewardStatus.Receivable && RemainDailySpinRewardBuffTimeSec() > 0)
					return true;
				break;
			default:
				return false;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Linear search of the spin reward table for the stored rid; null when none matches.
	/// </summary>
	public PacketDataTableDailySpinReward GetDailySpinRewardBuffItemData()
	{
		if(localDailyRewardStatus != null)
		{
			foreach(PacketDataTableDailySpinReward temp in MonoSingleton<ServerDataTable>.Instance.m_dicTableDailySpinReward.Values)
			{
				if(temp.rid == localDailySpinRewardStatus.rid)
				{
					return temp;
				}
			}
		}
		return null;
	}
	
	
	
	/// <summary>
	/// Copies server play info. CurrentLevelNo is kept between 1 and the level limit, so a gid of 0
	/// becomes 1, and CurrentEpisode is capped. Any level past 1 ends first-player status for this
	/// session.
	/// </summary>
	void SetGamePlayInfo(PacketDataGamePlayInfo info, List<PacketDataLevelInfo> game, PacketDataUserInfoTutorial tutorial)
	{
		if (info != null)
		{
			myInfo = info;
			CurrentLevelNo = Mathf.Min(ServerDataTable.GetLimitLevel(), Mathf.Max(1, info.gid));
			CurrentEpisode = Mathf.Min(ServerDataTable.LockedEpisodeNum, info.level_zone);
			
			if (CurrentLevelNo > 1)
			{
				IsFirstPlayer = false;
				IsFirstSession = false;
			}

			// A wdate of 0 is not stored.
			if(myInfo.wdate != 0)
			{
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("WDate", myInfo.wdate);
			}

			if(info.extra != null)
			{
				userExtraInfo = info.extra;
				CurrentLeague = info.extra.league;

				// The tree tutorial is set when the server has none recorded but the local
				// "GretelsTreeTutorial" flag is true.
				if (info.extra.is_tree_tutorial == 0 && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("GretelsTreeTutorial", false))
				{
					SceneGretelsTree.SetTutorial();
				}
			}

			SaveLevelPosition();

			TotalStarPoint = info.star_point;
			MaxLifeCount = info.max_life;
			LastPlayedUnixTime = info.start_unix_time;
			// Each assignment goes through the property, so the badge refreshes each time; up to
			// three local message flags add one each on top of the server count.
			MessageCount = info.message;
			if(UILobbyPanelMessage.showMessageInviteFriends)
				MessageCount++;
			if(UILobbyPanelMessage.showMessageRequestLifeFriends)
				MessageCount++;
			if(UILobbyPanelMessage.showMessageViral || MonoSingleton<PlayerDataManager>.Instance.isViralMessageOn)
				MessageCount++;


			NeighborFriendsCount = info.neighbor_count;
			NeighborFriendsPart = info.neighbor_og;
			OGUse = info.og_use;

			// 코인 동기화
			int prevCoin = Coin;
			// The previous coin is kept so a Facebook login reward can be reported as the
			// difference, once, after which the flag is cleared.
			SetCoin(info.coin);
			
			if(AppEventManager.m_TempBox.isRewaredFacebookLoginReward)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(-1, prevCoin, Coin - prevCoin, Coin, AppEventManager.ItemEarnedBy.Facebook_Login_Reward);
				AppEventManager.m_TempBox.isRewaredFacebookLoginReward = false;
			}
		}
		
		// 최종 게임 플레이 정보 동기화
		if (game != null)
		{
			// Replaces local records; gids above CurrentLevelNo are dropped and the first entry
			// for a gid wins. The result is written back to local storage.
			dicPlayedLevelInfo.Clear();
			foreach (PacketDataLevelInfo levelInfo in game)
			{
				if (levelInfo.gid <= CurrentLevelNo && !dicPlayedLevelInfo.ContainsKey(levelInfo.gid))
				{
					dicPlayedLevelInfo.Add(levelInfo.gid, levelInfo);
				}
			}
			
			SaveLocalScoreAndStarPoint();
		}
		
		if (tutorial != null)
		{
			// A tutorial life value of 0 means the free life can still be taken.
			CheckedCanGetFreeLife = (tutorial.life == 0 ? true : false);
		}
	}

	/// <summary>
	/// The reward list is replaced only when the server sends at least one entry; otherwise the old
	/// list stays.
	/// </summary>
	public void SetUserSubscription(PacketDataUserSubscription userSubscription)
	{
		if(userSubscription != null)
		{
			MonoSingleton<PlayerDataManager>.Instance.SubscriptionIndex = userSubscription.subscription_index;
			MonoSingleton<PlayerDataManager>.Instance.IsTodayRewardedCount = userSubscription.is_today_rewarded_count;

			if(userSubscription.reward_list.Count > 0)
			{
				MonoSingleton<ServerDataTable>.Instance.m_listUserSubscriptionReward.Clear();
				MonoSingleton<ServerDataTable>.Instance.m_listUserSubscriptionReward = new List<PacketDataSpecSubscriptionItemList>(userSubscription.reward_list);
			}
		}
	}

	/// <summary>
	/// Rebuilds the map; null entries are skipped and for a repeated uid the first entry is kept.
	/// </summary>
	public void SetLovelyFriends(List<PacketDataFriend> friend_list)
	{
		lovelyFriend_list.Clear();
		
		foreach(PacketDataFriend lfl in friend_list)
		{
			if( lfl != null && !lovelyFriend_list.ContainsKey(lfl.uid))
			{
				lovelyFriend_list.Add(lfl.uid , lfl);
			}
		}
	}
	
	/// <summary>
	/// getUsersInfo  정보를 셋팅해줍니다.
	/// </summary>
	/// <param name="res"></param>
	/// <returns></returns>
	public bool SetUserInfo(ResPacketUsersInfo res)
	{
		// Needs a reply with game info and user and no error; otherwise nothing changes and false
		// is returned. The login flag is set first, so later reads of CheckedCanGetFreeLife return
		// the stored value. Play info goes in before spec info and rewards, and the real-time
		// option table is updated last.
		if (res != null && res.m_GAME_INFO != null && res.m_GAME_INFO.User != null && !res.IsError())
		{
			SceneTitle.IsGameServerLogined = true;
			
			// Player Info 셋팅
			SetGamePlayInfo(res.m_GAME_INFO.User.Info, res.m_GAME_INFO.User.Game, res.m_GAME_INFO.User.tutorial);
			
			SetUserSpecInfo(res);
			this.SetDailyRewardStatus(res.m_GAME_INFO.User.daily_reward);
			this.SetDailySpinRewardStatus(res.m_GAME_INFO.User.daily_spin_reward);
			MonoSingleton<ContentsEventManager>.Instance.SetCohortSaleInfo(res.m_GAME_INFO.User.cohort);
			this.adsCount = res.m_GAME_INFO.User.ads_count;
			this.guestInfo = res.m_GAME_INFO.User.my_guest_info;
			this.titleLoaderBundleName = res.m_GAME_INFO.Spec.title_loader_bundle_name;
			SaveTitleLoaderBundleNameData();
			
			SetLovelyFriends(res.m_GAME_INFO.User.friend_list);
			this.recommend_lovelyfriend_list = res.m_GAME_INFO.User.recommend_friend_list;

			this.friendAcceptCount = res.m_GAME_INFO.User.friend_accept_count;


			SetUserSubscription(res.m_GAME_INFO.User.subscription);

			this.recvFriendHelpLevel = null;
			if(res.m_GAME_INFO.User.help_msg != null && res.m_GAME_INFO.User.help_msg.Count > 0)
			{
				this.recvFriendHelpLevel = res.m_GAME_INFO.User.help_msg[0];
			}

			
			if(res.m_GAME_INFO.User.Install_Source != null)
			{
				AppEventCommonParameters.adNetworkName = res.m_GAME_INFO.User.Install_Source.publisher_name;
				AppEventCommonParameters.adCampaignName = res.m_GAME_INFO.User.Install_Source.publisher_subname;
			}
			
			// 서버에서 실시간으로 변경될수있는 정보 셋
			MonoSingleton<ServerDataTable>.Instance.UpdateRealTimeOptionTable( res.m_GAME_INFO.Spec, false );

			return true;
		}

		return false;
	}

	/// <summary>
	/// Highest plus-move tier with a count above zero, checked from 7 down to 4; the basic
	/// PrePlusMove when all of them are empty.
	/// </summary>
	public Booster.BoosterType GetPrePlusMoveType()
	{
		if( (int)MonoSingleton<PlayerDataManager>.Instance.BoosterCount[(int)Booster.BoosterType.PrePlusMove7] > 0 )
		{
			return Booster.BoosterType.PrePlusMove7;
		}
		else if( (int)MonoSingleton<PlayerDataManager>.Instance.BoosterCount[(int)Booster.BoosterType.PrePlusMove6] > 0 )
		{
			return Booster.BoosterType.PrePlusMove6;
		}
		else if( (int)MonoSingleton<PlayerDataManager>.Instance.BoosterCount[(int)Booster.BoosterType.PrePlusMove5] > 0 )
		{
			return Booster.BoosterType.PrePlusMove5;
		}
		else if( (int)MonoSingleton<PlayerDataManager>.Instance.BoosterCount[(int)Booster.BoosterType.PrePlusMove4] > 0 )
		{
			return Booster.BoosterType.PrePlusMove4;
		}
		
		return Booster.BoosterType.PrePlusMove;
	}
	
	public void RewardServerItem(PacketDataSepcPackageItemList itemData, AppEventManager.ItemEarnedBy earnedBy)
	{
		RewardServerItem((ServerItemIndex)itemData.r_idx, itemData.r_cnt, earnedBy);
	}

	/// <summary>
	/// Dispatches a granted item to its store. Coin only sends an event, with Coin - count as the
	/// previous balance, so Coin must already include the amount. Cookies add locally and tell the
	/// server; coupons send an event for the Christmas season or a range of other season indexes;
	/// ADFree does nothing here; rain shower applies only in an open tree scene.
	/// </summary>
	public void RewardServerItem(ServerItemIndex itemIndex, int count, AppEventManager.ItemEarnedBy earnedBy, int gid = -1)
	{
		switch (itemIndex)
		{
		case ServerItemIndex.Life:
			IncreaseLife(count, earnedBy);
			break;
		case ServerItemIndex.UnlimitLifeTime:
			SetUnlimitLife(count, earnedBy);
			break;
		case ServerItemIndex.BoosterHammer:
		case ServerItemIndex.BoosterCandyPack:
		case ServerItemIndex.BoosterCrane:
		case ServerItemIndex.BoosterShuffle:
		case ServerItemIndex.BoosterCandySpecial:
		case ServerItemIndex.PreBoosterPlusMove:
		case ServerItemIndex.PreBoosterWhiteCandy:
		case ServerItemIndex.PreBoosterCandyPack:
		case ServerItemIndex.PreBoosterPlus4Move:
		case ServerItemIndex.PreBoosterPlus5Move:
		case ServerItemIndex.PreBoosterPlus6Move:
		case ServerItemIndex.PreBoosterPlus7Move:
				IncreaseBoosterData(itemIndex, count, earnedBy);
			break;
		case ServerItemIndex.Coin:
			MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(gid, Coin - count, count, Coin, earnedBy);
			break;
		case ServerItemIndex.Water:
			IncreaseWater(count, earnedBy);
			break;
		case ServerItemIndex.StarCandy:
			IncreaseStarCandy(count, earnedBy);
			break;
		case ServerItemIndex.BuffCandyBomb:
		case ServerItemIndex.BuffHBomb:
		case ServerItemIndex.BuffVBomb:
		case ServerItemIndex.BuffSimpleBomb:
		case ServerItemIndex.BuffRainbowBomb:
		case ServerItemIndex.BuffMoveP1:
			SetGameBuff((int)itemIndex, count);
			break;
		case ServerItemIndex.Cookie:
			MonoSingleton<PlayerDataManager>.Instance.Cookie += count;
			NetRequestLeagueSetCookie.Request(count);
			MonoSingleton<AppEventManager>.Instance.SendAppEventCookiePoint(earnedBy, count);
			break;
		case ServerItemIndex.Coupon:
			int eventIndex = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();

			if (eventIndex == (int)ServerTableIndex.Christmas)	// 크리스마스 쿠폰일때만 AE 보냄
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventChristmasCouponEarned(gid, count, earnedBy);
			}
			else if(eventIndex >= 5 && eventIndex <= 9)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventSeasonalCouponEarned(gid, count, earnedBy);
			}
			break;
		case ServerItemIndex.ADFree:
			break;
		case ServerItemIndex.RainShower:
			if(MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.GretelsTree)
			{
				SceneGretelsTree sceneGretelsTree = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
				if (sceneGretelsTree != null)
				{
					sceneGretelsTree.TurnOnRainShower();
				}
			}
			break;
		}
	}


	/// <summary>
	/// Timed items hold seconds and are shown in whole minutes: 1800 gives "30min", or "30m" in
	/// mini form; other items show as "x" followed by the count.
	/// </summary>
	public static string GetRewardCountValue(ServerItemIndex itemIndex, int count, bool miniType = false)
	{
		switch (itemIndex)
		{
			case ServerItemIndex.BuffCandyBomb:
			case ServerItemIndex.BuffHBomb:
			case ServerItemIndex.BuffVBomb:
			case ServerItemIndex.BuffSimpleBomb:
			case ServerItemIndex.BuffRainbowBomb:
			case ServerItemIndex.BuffMoveP1:
			case ServerItemIndex.UnlimitLifeTime:
				if(miniType)
					return string.Format("{0}m", count / 60);
				
				return string.Format("{0}min", count / 60);
			case ServerItemIndex.ADFree:
				return "NO ADS";
			case ServerItemIndex.RainShower:
				return "FREE";
			default:
				return string.Format("x{0}", count);
		}
	}

	//=======================================================
	// 서버와 연동되는 기능들 
	//=======================================================
	void SetUserSpecInfo(ResPacketUsersInfo res)
	{
		// The raw JSON is parsed again with JsonFx to read the item and bonus_game maps as untyped
		// dictionaries.
		if (res != null)
		{
			if (!string.IsNullOrEmpty(res.originalJson))
			{
				ResPacketUsersInfo allUserData = JsonReader.Deserialize<ResPacketUsersInfo>(res.originalJson);
				
				System.Collections.IDictionary r = (System.Collections.IDictionary)allUserData.m_GAME_INFO.User.Spec.item;
				
				// Copies the server item map as strings for the booster list built below.
				Dictionary<string, string> itemDict = new Dictionary<string, string>();
				foreach (object item in r.Keys)
				{
					itemDict.Add(item.ToString(), r[item].ToString());
				}
				
				dicPlayedBonusLevelInfo.Clear();
				// Bonus results are rebuilt from each numeric key's key_type, star_point,
				// try_count and success_count; any failure stops the parse, keeps the entries
				// added so far and is ignored.
				try
				{
					System.Collections.IDictionary rr = (System.Collections.IDictionary)allUserData.m_GAME_INFO.User.bonus_game;
					if (rr != null) //bonus game 비어 있으면 null 반환
					{
						int key = 0;
						foreach (string item in rr.Keys)
						{
							if (int.TryParse(item, out key))
							{
								PacketDataBonusLevelInfo info = new PacketDataBonusLevelInfo();
								info.gid = key;
								info.key_type = (int)((System.Collections.IDictionary)rr[item])["key_type"];
								info.star_point = (int)((System.Collections.IDictionary)rr[item])["star_point"];
								info.try_count = (int)((System.Collections.IDictionary)rr[item])["try_count"];
								info.success_count = (int)((System.Collections.IDictionary)rr[item])["success_count"];
								dicPlayedBonusLevelInfo.Add(key, info);
							}
						}
					}
				}
				catch (Exception)
				{
				}
				
				dicBoosterItemList.Clear();
				
				if (itemDict != null && itemDict.Count > 0)
				{
					// Each item key becomes a list of ints from its comma-separated value, so
					// "12":"101,102" gives [101, 102]; keys that parse to 0 and non-numeric parts
					// are skipped.
					foreach (string key in itemDict.Keys)
					{
						int server_key = 0;
						int.TryParse(key, out server_key);
						if (server_key != 0)
						{
							List<int> list = new List<int>();
							dicBoosterItemList.Add(server_key, list);
							string[] value_list = itemDict[key].Split(',');
							for (int i = 0; i < value_list.Length; i++)
							{
								int value = 0;
								if (int.TryParse(value_list[i], out value))
								{
									list.Add(value);
								}
							}
						}
					}
				}
			}
			
			
			// 데일리 정보를 업데이트 한다 . 
			if(res.m_GAME_INFO != null && res.m_GAME_INFO.Spec != null && res.m_GAME_INFO.Spec.daily_reward != null && res.m_GAME_INFO.Spec.daily_reward.Length > 0)
			{
				// Each spec table below is replaced only when the server sends a non-empty list,
				// otherwise the existing table stays; Dictionary.Add throws on a repeated key.
				MonoSingleton<ServerDataTable>.Instance.m_dicTableDailyReward.Clear();
				foreach (PacketDataTableDailyReward item in res.m_GAME_INFO.Spec.daily_reward)
				{
					MonoSingleton<ServerDataTable>.Instance.m_dicTableDailyReward.Add(item.rid, item);
				}
			}
			
			if(res.m_GAME_INFO != null && res.m_GAME_INFO.Spec != null && res.m_GAME_INFO.Spec.daily_spin_reward != null && res.m_GAME_INFO.Spec.daily_spin_reward.Length > 0)
			{
				MonoSingleton<ServerDataTable>.Instance.m_dicTableDailySpinReward.Clear();
				foreach (PacketDataTableDailySpinReward item in res.m_GAME_INFO.Spec.daily_spin_reward)
				{
					// Spin rewards are keyed by item_order, not by rid.
					MonoSingleton<ServerDataTable>.Instance.m_dicTableDailySpinReward.Add(item.item_order, item);
				}
			}
			
			
			if(res.m_GAME_INFO != null && res.m_GAME_INFO.Spec != null && res.m_GAME_INFO.Spec.event_list != null && res.m_GAME_INFO.Spec.event_list.Length > 0)
			{
				MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent.Clear();
				foreach(PacketDataEvent item in res.m_GAME_INFO.Spec.event_list)
				{
					MonoSingleton<ServerDataTable>.Instance.m_dicTableEvent.Add(item.event_type, item);
					// Coupon and score values are overwritten per event, so the last event in the
					// list sets them.
					MonoSingleton<PlayerDataManager>.Instance.Coupon = item.event_info.user_coupon;
					MonoSingleton<PlayerDataManager>.Instance.CouponScore = item.event_info.user_coupon_score;
					MonoSingleton<PlayerDataManager>.Instance.DecoScore = item.event_info.user_deco_score;
				}
			}

			// 상품 패키지 인덱스
			if(res.m_GAME_INFO != null && res.m_GAME_INFO.Spec != null)
			{
				MonoSingleton<PlayerDataManager>.Instance.starterPackIdx = res.m_GAME_INFO.Spec.starter_pack_idx;
				MonoSingleton<PlayerDataManager>.Instance.lifePackIdx = res.m_GAME_INFO.Spec.life_pack_idx;
				MonoSingleton<PlayerDataManager>.Instance.waterPackIdx = res.m_GAME_INFO.Spec.water_pack_idx;
				MonoSingleton<PlayerDataManager>.Instance.starPackIdx = res.m_GAME_INFO.Spec.star_pack_idx;
				MonoSingleton<PlayerDataManager>.Instance.treePackIdx = res.m_GAME_INFO.Spec.tree_pack_idx;
				MonoSingleton<PlayerDataManager>.Instance.subscriptionBuyIdx = res.m_GAME_INFO.Spec.subscription_idx;
			}

			// Stores the current season event index for later launches, then applies the bonus key
			// data.
			PlayerPrefs.SetInt("LAST_SEASON_EVENT_INDEX", MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex());
			SetBonusLevelKeyInfo(res.m_GAME_INFO.User.Info, res.m_GAME_INFO.User.bonus_key);
		}
	}

	/// <summary>
	/// 보너스 레벨 클리어 데이터를 서버와 연결 없이 저장
	/// </summary>
	/// <param name="gid"></param>
	/// <param name="star_point"></param>
	public void SetBonusLevelClearInfoForOnlyLocal(int gid, int star_point)
	{
		// Each local clear adds one try and one success, and the new star count replaces the old
		// one even if lower.
		if (dicPlayedBonusLevelInfo.ContainsKey(gid))
		{
			dicPlayedBonusLevelInfo[gid].try_count++;
			dicPlayedBonusLevelInfo[gid].success_count++;
			dicPlayedBonusLevelInfo[gid].star_point = star_point;
		}
		else
		{
			PacketDataBonusLevelInfo info = new PacketDataBonusLevelInfo();
			info.gid = gid;
			info.star_point = star_point;
			info.try_count = 1;
			info.success_count = 1;
			dicPlayedBonusLevelInfo.Add(gid, info);
		}
	}
	
	/// <summary>The player's bonus-level keys as the server holds them (each for a bonus level, from a friend), and when its keys were last processed.</summary>
	public void SetBonusLevelKeyInfo(PacketDataGamePlayInfo userInfoData, List<PacketDataBonusKeyInfo> bonusKeyInfo)
	{
		// A key time of 0 or less keeps the current tick; a null list keeps the current keys,
		// otherwise the keys are copied into a new list.
		if (userInfoData != null && userInfoData.key_process_time > 0)
			LastBonusLevelKeyTick = userInfoData.key_process_time;
		if (bonusKeyInfo != null)
			BonusLevelKeys = new List<PacketDataBonusKeyInfo>(bonusKeyInfo);
	}
	
	/// <summary>
	/// Acts only on a valid reply while there are neighbors; a rise of the server's neighbor_og
	/// over the stored part is posted with the player's Facebook name.
	/// </summary>
	void WaitNetworkGameInfo(ResPacketOpenGraphFriends res)
	{
		if (res != null && res.m_OG_FRIENDS != null && !res.IsError() && NeighborFriendsCount != 0)
		{
			if (NeighborFriendsPart < res.m_OG_FRIENDS.neighbor_og)
			{
				MonoSingleton<FacebookManager>.Instance.OpenGraph_UpFriends(GetFacebookName(FbID), res.m_OG_FRIENDS.neighbor_og, NeighborFriendsCount);
			}
		}
	}

	/// <summary>
	/// 로컬에 저장된 레벨 점수와 별 정보를 불러온다
	/// </summary>
	void LoadLocalScoreAndStarPoint()
	{
		dicPlayedLevelInfo.Clear();
		TotalStarPoint	= 0;
		// The keys carry the signed key, so it must be loaded first. The default "[0]" yields one
		// level with score 0, and array index i becomes gid i + 1.
		string tempLevelScoreJsonString = ObscuredPrefs.GetString(KEY_HEADER_LEVEL_SCORE + this.UserSignedKey, "[0]");
		string tempStarPointJsonString = ObscuredPrefs.GetString(KEY_HEADER_LEVEL_STAR + this.UserSignedKey, "[0]");
		int[] scoreArray = JsonReader.Deserialize<int[]>(tempLevelScoreJsonString);
		int[] starArray  = JsonReader.Deserialize<int[]>(tempStarPointJsonString);
		if (scoreArray != null)
		{
			for (int i = 0; i < scoreArray.Length; i++)
			{
				PacketDataLevelInfo info = new PacketDataLevelInfo();
				info.gid = i + 1;
				info.best_score = scoreArray[i];

				if (starArray != null && i < starArray.Length) 
				{
					info.star_point = starArray[i];
				}

				TotalStarPoint += starArray[i];
				dicPlayedLevelInfo.Add(i + 1, info);
			}
		}
	}

	/// <summary>
	/// 로컬에서 레벨 정보를 저장
	/// </summary>
	void SaveLocalScoreAndStarPoint()
	{
		// A CurrentLevelNo of 0 is skipped. The arrays cover gids 1 to CurrentLevelNo - 1: at
		// level 5, gids 1 to 4; records above that are left out and unplayed gids store 0.
		if (this.CurrentLevelNo == 0)
			return;

		int[] scoreArray = new int[this.CurrentLevelNo - 1];
		int[] starArray = new int[this.CurrentLevelNo - 1];
		
		foreach (int key in dicPlayedLevelInfo.Keys)
		{
			if (key <= scoreArray.Length)
			{
				scoreArray[key - 1] = dicPlayedLevelInfo[key].best_score;
				starArray[key - 1] = dicPlayedLevelInfo[key].star_point;
			}
		}
		
		string tempLevelScoreJsonString = JsonWriter.Serialize(scoreArray);
		string tempStarPointJsonString = JsonWriter.Serialize(starArray);
		
		if (!string.IsNullOrEmpty(tempLevelScoreJsonString))
		{
			ObscuredPrefs.SetString(KEY_HEADER_LEVEL_SCORE + this.UserSignedKey, tempLevelScoreJsonString);
		}

		if(!string.IsNullOrEmpty(tempStarPointJsonString))
		{
			ObscuredPrefs.SetString(KEY_HEADER_LEVEL_STAR + this.UserSignedKey, tempStarPointJsonString);
		}
		
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Local-time comparison against the stored end.
	/// </summary>
	public bool IsUnlimitLife()
	{
		// 무제한 하트 사용 중이면
		if( DateTime.Now < UnlimitLifeEndDateTime )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// No cap or sign check; the event is sent before the count changes.
	/// </summary>
	public void IncreaseStarCandy(int incStarCandy, AppEventManager.ItemEarnedBy earnedBy)
	{
		MonoSingleton < AppEventManager >.Instance.SendAppEventStarCandyEarned ( incStarCandy, earnedBy);
		StarCandyCount = StarCandyCount + incStarCandy;
		SaveStarCandyData();
	}
	
	/// <summary>
	/// Ignored at zero; the count is floored at 0.
	/// </summary>
	public void DecreaseStarCandy(int minusStarCandyCount)
	{
		if (StarCandyCount > 0)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeStarCandyConsumed(minusStarCandyCount);
			StarCandyCount = Mathf.Max(0, StarCandyCount - minusStarCandyCount);
			SaveStarCandyData();
		}
	}
	
	public void SetGretelsTreeStatus(int treeCode, int depth)
	{
		this.CurrentTreeCode = treeCode;
		this.CurrentTreeDepth = depth;
		
		SaveGretelsTreeStatus();
	}

	public void GrowGretelsTree()
	{
		this.CurrentTreeDepth ++;
		
		SaveGretelsTreeStatus();
	}

	public void ResetGretelsTree()
	{
		this.CurrentTreeDepth = 0;
		
		SaveGretelsTreeStatus();
	}
	
	/// <summary>
	/// The dictionary indexer throws if the current tree code is not in the table.
	/// </summary>
	public TreeObjectSpecData GetCurrentTreeData()
	{
		return MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[this.CurrentTreeCode];
	}

	void LoadABTestData()
	{
		ABTestBlockImageIndex = ObscuredPrefs.GetInt ("ABTestBlockImage", 0);
		IsDoingABTestBlockImageV5 = ObscuredPrefs.GetBool ("DoingABTestBlockImageV5", false);
	}

	/// <summary>
	/// When the test is on, picks group A with chance AProb out of AProb + BProb: with 30 and 70, a
	/// roll of 0 to 29 gives index 0 and 30 to 99 gives 1. The lobby icon UX flag is written
	/// whether or not the test is on.
	/// </summary>
	public void SetABTestData()
	{
		if (MonoSingleton<ServerDataTable>.Instance.EnableABTestBlockImage == true) 
		{
			int totalProb = MonoSingleton<ServerDataTable>.Instance.ABTestBlockImageAProb + MonoSingleton<ServerDataTable>.Instance.ABTestBlockImageBProb;
			int rnd = UnityEngine.Random.Range(0, totalProb);
			if (rnd < MonoSingleton<ServerDataTable>.Instance.ABTestBlockImageAProb)
			{
				ABTestBlockImageIndex = 0;
			}
			else
			{
				ABTestBlockImageIndex = 1;
			}

			IsDoingABTestBlockImageV5 = true;

			ObscuredPrefs.SetInt ("ABTestBlockImage", ABTestBlockImageIndex);
			ObscuredPrefs.SetBool ("DoingABTestBlockImageV5", IsDoingABTestBlockImageV5);
		} 
		PlayerPrefs.SetInt(LobbyManager.UXTestKey, MonoSingleton<ServerDataTable>.Instance.EnableLobbyIconUXTest ? 1 : 0);
	}

	/// <summary>
	/// Negative totals are stored as 0; the in-game count text refreshes only in the game scene.
	/// </summary>
	void UpdateBoosterData(Booster.BoosterType boosterType, int count)
	{	
		BoosterCount[(int)boosterType] = Mathf.Max(0, count);
		SaveBoosterData();
		if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game)
		{
			CPanelGameUI.Instance.UpdateTextBoosterCount();
		}
	}
	
	/// <summary>
	/// The event reports the count before the gain and the shop's normal price, and is skipped when
	/// the booster has no shop data.
	/// </summary>
	public void IncreaseBoosterData(Booster.BoosterType boosterType, int incValue, AppEventManager.ItemEarnedBy earnedBy)
	{
		if (MonoSingleton<ServerDataTable>.Instance.GetBoosterItemShopData(boosterType) != null)
			MonoSingleton<AppEventManager>.Instance.SendAppEventInGameItemEarned(boosterType, earnedBy, incValue, MonoSingleton<ServerDataTable>.Instance.GetBoosterItemShopData(boosterType).normal_price, (int) BoosterCount[(int) boosterType]);
		UpdateBoosterData(boosterType, (int)BoosterCount[(int)boosterType] + incValue);
	}
	
	public void IncreaseBoosterData(ServerItemIndex itemIndex, int incValue, AppEventManager.ItemEarnedBy earnedBy)
	{
		IncreaseBoosterData( ServerDataTable.GetBoosterTypeFromServerItemIndex(itemIndex), incValue, earnedBy);
	}

	/// <summary>
	/// Picks the in-game booster to highlight. Walking curBoosterInOrder, a count at least the best
	/// so far takes the lead and the old leader becomes second; once two equal non-zero counts
	/// meet, the earlier one is returned. Hammer 2 then Crane 2 returns Hammer; Hammer 1, Crane 3,
	/// Pack 0 returns Crane.
	/// </summary>
	public Booster.BoosterType SelectBoosterToShake()
	{
		Booster.BoosterType resIndex = Booster.BoosterType.NONE;
		Booster.BoosterType secondResIndex = Booster.BoosterType.NONE;

		int maxScore = 0;
		int secondScore = 0;
		
		for (int i = 0; i < curBoosterInOrder.Count; ++i)
		{			
			if (maxScore <= (int)BoosterCount[(int)curBoosterInOrder[i]])
			{
				secondResIndex = resIndex;
				secondScore = maxScore;
				
				resIndex = this.curBoosterInOrder[i];
				maxScore = (int)BoosterCount[(int)this.curBoosterInOrder[i]];
			}
			
			if (maxScore != 0 && secondScore == maxScore)
			{
				return secondResIndex;
			}
		}
		
		// All 0 count
		if (maxScore == 0)
		{
			// With every count at zero Hammer is the default; when online, each booster in
			// curBoosterInPrice whose first shop price is below Coin replaces the pick, so the
			// last affordable one in that order wins.
			Booster.BoosterType picked = Booster.BoosterType.Hammer;
			
			if(MonoSingleton<IRVManager>.Instance.CurrentNetStatus != InternetReachabilityVerifier.Status.Offline)
			{
				for (int i = 0; i < this.curBoosterInPrice.Count; i ++)
				{
					int server_key = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex(curBoosterInPrice[i]);
					if (dicBoosterItemList.ContainsKey(server_key) && dicBoosterItemList[server_key] != null && dicBoosterItemList[server_key].Count > 0
					    && MonoSingleton<ServerDataTable>.Instance.m_dicTableItemShop.ContainsKey(dicBoosterItemList[server_key][0]))
					{
						int price = MonoSingleton<ServerDataTable>.Instance.m_dicTableItemShop[dicBoosterItemList[server_key][0]].normal_price;
						if (Coin > price)
						{
							picked = curBoosterInPrice[i];
						}
					}
				}
			}
			return picked;
		}
		else
		{
			return resIndex;
		}
	}
	
	public void InitBoosterList()
	{
		this.curBoosterInOrder.Clear();
		this.curBoosterInOrder.AddRange(this.listBoosterInOrder);

		this.curBoosterInPrice.Clear();
		this.curBoosterInPrice.AddRange(this.listBoosterInPrice);
	}

	/// <summary>
	/// Also zeroes GameMain's unused booster counter. If either list is already empty both are
	/// refilled and the type is not removed.
	/// </summary>
	public void RemoveItemInBoosterList(Booster.BoosterType type)
	{
		GameMain.main.BoosterCountNotUsed = 0;

		if (this.curBoosterInOrder.Count == 0 || this.curBoosterInPrice.Count == 0)
		{
			InitBoosterList();
			return;
		}
		
		if (this.curBoosterInOrder.Contains(type))
		{
			this.curBoosterInOrder.Remove(type);
		}
		
		if (this.curBoosterInPrice.Contains(type))
		{
			this.curBoosterInPrice.Remove(type);
		}
		
	}

	// 오프라인 게임 실행 시에 로컬 데이터 로딩 
	public void LoadOfflineData()
	{
		// The signed key is loaded first because the score and star keys include it.
		LoadUserSignedKey();
		LoadLevelPosition();
		
		// 로컬데이타에서 불러옴.
		LoadLocalScoreAndStarPoint();

		MessageCount = 0;

		Maked2X2Candy = PlayerPrefs.GetInt("Maked2x2CandyCount", 0);
		
		// Starts the local table load as a coroutine on this component, so it completes after this
		// method returns.
		base.StartCoroutine(MonoSingleton<ServerDataTable>.Instance.LoadTableFromLocalFile());
	}
	
	/// <summary>
	/// Empty unless there are lovely friends. Facebook friend uids come first, then lovely friend
	/// uids, then the player's own id, FbID when logged in to Facebook and the game uid otherwise,
	/// giving a form like "a,b,c,me".
	/// </summary>
	public string GetLovelyAndFbFriendsListForServer()
	{
		if (lovelyFriend_list.Count > 0)
		{
			this.strBuilder.Length = 0;
			this.strBuilder.Capacity = 0;
			int idx = 0;
			
			foreach (PacketDataAppFriend info in dicFriendsInfo.Values)
			{
				if (idx > 0)
				{
					this.strBuilder.Append(",");
				}
				this.strBuilder.Append(info.uid);
				++idx;
			}
			
			foreach (PacketDataFriend lovelyInfo in lovelyFriend_list.Values)
			{
				if (idx > 0)
				{
					this.strBuilder.Append(",");
				}
				this.strBuilder.Append(lovelyInfo.uid);
				++idx;
			}
			
			// 1명 이상 존재하면 마지막에 본인 추가
			if (idx > 0)
			{
				this.strBuilder.Append(",");
				if (MonoSingleton<FacebookManager>.Instance.IsLogin)
				this.strBuilder.Append(
					this.FbID
					);
				else
					this.strBuilder.Append(
						this.myInfo.uid
						);
			}
			
			return strBuilder.ToString();
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Empty without Facebook friends; includeMe appends FbID after the list.
	/// </summary>
	public string GetFacebookFriendsListForServer(bool includeMe = false)
	{
		if (dicFriendsInfo.Count > 0)
		{
			this.strBuilder.Length = 0;
			this.strBuilder.Capacity = 0;
			int idx = 0;
			
			foreach (PacketDataAppFriend info in dicFriendsInfo.Values)
			{
				if (idx > 0)
				{
					this.strBuilder.Append(",");
				}
				this.strBuilder.Append(info.uid);
				++idx;
			}

			if (includeMe && idx > 0)
			{
				this.strBuilder.Append(",");
				this.strBuilder.Append(this.FbID);
			}

			return strBuilder.ToString();
		}
		else
		{
			return string.Empty;
		}
	}


	/// <summary>
	/// Get dicPlayedLevelInfo from Server
	/// </summary>
	public void RefreshServerPlayerInfoData()
	{
		// The reply goes to the ResPacketUsersInfo overload of WaitNetworkGameInfo, chosen by the
		// delegate's parameter type.
		ReqPacketUsersInfo req = new ReqPacketUsersInfo();
		req.app_users = string.Empty;
		NetRequestUsersInfo.Request(req, WaitNetworkGameInfo);
	}

	/// <summary>
	/// Hides the loading indicator whether or not the reply is valid.
	/// </summary>
	void WaitNetworkGameInfo(ResPacketUsersInfo res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		if (res != null && res.m_GAME_INFO != null && res.m_GAME_INFO.User != null && !res.IsError())
		{
			// PlayerData 내의 유저 정보 갱신.
			SetUserInfo(res);
		}
	}
	
	public void PopupOKRetryLogin()
	{
		if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType != SceneType.Title)
			MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Title, SceneChangeEffect.LoadingTip);
	}

	/// <summary>
	/// True unless there is a record with at least one success.
	/// </summary>
	public bool IsFirstPlayThisBonusLevel(int level)
	{
		// 한번이라도 보너스 레벨 클리어 기록 있으면 false 반환
		if (PlayerDataManager.Instance.dicPlayedBonusLevelInfo.ContainsKey(level) && PlayerDataManager.Instance.dicPlayedBonusLevelInfo[level].success_count > 0)
		{
			return false;
		}
		return true;
	}
	
	// 보너스 레벨 플레이 가능 여부 (클리어 여부 아님) 
	public bool CanPlayBonusLevel(int episode,int level)
	{
		// Episode 1 has no playable bonus levels, nor does a level missing from the server data or
		// needing 0 stars; otherwise the episode's stars must reach res_star.
		if (episode == 1 || !MapData.dicServerGameData.ContainsKey(level) || MapData.dicServerGameData[level].res_star == 0)
		{
			return false;
		}
		
		if (this.GetEpisodeStarPoint(episode) < MapData.dicServerGameData[level].res_star)
		{
			return false;
		}
		return true;
	}
	public int GetUnlockBonusLevelConditionStarCount(int level)
	{
		if ( MapData.dicServerGameData.ContainsKey(level))
		{
			return MapData.dicServerGameData[level].res_star;
		}

		return 0;
	}

	/// <summary>
	/// Counts the episode's normal levels that have at least one star.
	/// </summary>
	public int GetClearedLevelCountInCurrentEpisode(int episode)
	{
		int gid = 0;
		int clearedLevelCount = 0;
		for (int i = 1; i < MapData.LEVEL_NORMAL_COUNT_PER_EPISODE + 1; i++)
		{
			gid = (episode - 1) * MapData.LEVEL_NORMAL_COUNT_PER_EPISODE + i;
			if (PlayerDataManager.Instance.dicPlayedLevelInfo.ContainsKey(gid) && PlayerDataManager.Instance.dicPlayedLevelInfo[gid].star_point > 0)
			{
				clearedLevelCount++;
			}
		}
		return clearedLevelCount;
	}

	/// <summary>
	/// Three bonus levels per episode: episode 2, index 0 gives BONUS_LEVEL_GID_HEADER + 4.
	/// </summary>
	public int GetBonusLevelGIDByIndex(int episode, int index)
	{	
		return (episode - 	1) * 3 + 1 + index + MapData.BONUS_LEVEL_GID_HEADER;
	}

	/// <summary>
	/// True only at level 10 and only once; the flag is saved immediately so later calls return
	/// false.
	/// </summary>
	public bool CanOpenRatingPopup (int level)
	{
		if (level == 10 && completeRating == false)
		{
			completeRating = true;
			PlayerPrefs.SetInt("CompleteRating", 1);
			return true;
		}
		
		return false;
	}
	
	public void CaptureLog(string condition, string stacktrace, LogType type)
	{
	}
	

	/// <summary>
	/// Returns the slot of the last matching entry; when absent, 0 if needException is set,
	/// otherwise -1.
	/// </summary>
	public int GetBoosterUiIndexesFromBoosterType(Booster.BoosterType boosterType, bool needException = true)
	{
		int retIndex = -1;
		for(int i=0 ; i<enableBoosterIndexes.Length ; i++)
		{
			if(enableBoosterIndexes[i] == boosterType)
				retIndex = i;
		}
		
		if(retIndex == -1 && needException)
			retIndex = 0;
		
		return retIndex;
	}
	

	/// <summary>
	/// Same lookup over the pre-game booster slots.
	/// </summary>
	public int GetPreBoosterUiIndexesFromBoosterType(Booster.BoosterType boosterType, bool needException = true)
	{
		int retIndex = -1;
		for(int i=0 ; i<enablePreBoosterIndexes.Length ; i++)
		{
			if(enablePreBoosterIndexes[i] == boosterType)
				retIndex = i;
		}
		
		if(retIndex == -1 && needException)
			retIndex = 0;
		
		return retIndex;
	}
	
	/// <summary>
	/// Any purchase count above zero makes a payer; a null myInfo counts as a non-payer.
	/// </summary>
	public bool IsPayUser()
	{
		if(myInfo != null && myInfo.pay_cnt > 0)
			return true;
		return false;
	}

	/// <summary>
	/// Only the frontier level counts; the reset count is sent with the move data.
	/// </summary>
	public void ResetSequenceWinCountForReducingMove(int level)
	{
		if(level != CurrentLevelNo){
			return ;
		}
		this.sequenceWinCountForReducingMove = 0;
		MonoSingleton<AppEventManager>.Instance.SendAppEventBalanceSuccessRate(level, isDifficultyLevel, MapData.main.reducingMoveCount, false, this.sequenceWinCountForReducingMove, MapData.main.moveCount - MapData.main.orgMoveCount);
	}

	/// <summary>
	/// The event carries the count before this win. Reaching the server threshold turns on the
	/// difficulty flag and sets CompetentLevel to the next level; the flag is dropped when
	/// CurrentLevelNo already equals CompetentLevel. With a threshold of 3, the third win on level
	/// 10 sets CompetentLevel to 11.
	/// </summary>
	public void IncreaseSequenceWinCountForReducingMove(int level)
	{
		if(level != CurrentLevelNo){
			return ;
		}

		MonoSingleton<AppEventManager>.Instance.SendAppEventBalanceSuccessRate(level, isDifficultyLevel, MapData.main.reducingMoveCount, true, this.sequenceWinCountForReducingMove, MapData.main.moveCount - MapData.main.orgMoveCount);
		// 연승수를 기록
		this.sequenceWinCountForReducingMove ++;
		
		// 적당한 연승을 하면 발동
		if(sequenceWinCountForReducingMove >= MonoSingleton<ServerDataTable>.Instance.sequenceWinCountForReducingMove)
		{
			isDifficultyLevel = true;
			CompetentLevel = level + 1;
		}
		
		if(isDifficultyLevel == true && CurrentLevelNo == CompetentLevel)
		{
			isDifficultyLevel = false;
		}
	}

	/// <summary>
	/// Only from QuestStartLevel on: true when no quest day is stored, when QuestManager asks for a
	/// refresh, or when ResetQuestLimitDay days have passed since the stored day.
	/// </summary>
	public bool CheckFortuneCondition()
	{
		int time = ObscuredPrefs.GetInt("LastQuestDay", 0);
		
		if(MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.QuestStartLevel)
		{
			// 최초 게임 시작
			if(time == 0)
			{
				return true;
			}
		
			// 새로고침 대상
			if(MonoSingleton<QuestManager>.Instance.CheckRefreshQuest() == true)
			{
				return true;
			}
			
			// 하루가 지남
			if(((DateTime.Now - Utils.UnixTimeStampToDateTime(time)).TotalDays >= MonoSingleton<ServerDataTable>.Instance.ResetQuestLimitDay))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Saves viral data, clears the abnormal-termination flag, and charges a life when quitting a
	/// game that would cost one; quitting a one-coin-clear game with MoveCount below the map's
	/// moveCount reports a failure instead.
	/// </summary>
	void OnApplicationQuit()
	{
		SaveNewViralData();
		PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.AbnormalTermination), 0);
		if(MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game && GameMain.main.IsDecreaseLife())
		{
			DecreaseLife(AppEventManager.PlayerAction.Terminated_Unfinished, MapData.main.gid);
		}
		else if(MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game && MapData.main.mapGameType == MapGameType.OneCoinClear && GameMain.main.MoveCount < MapData.main.moveCount)
		{
			// 『1코인 클리어』 도중 앱 종료 
			MonoSingleton<ContentsEventManager>.Instance.OCCFailProcess(MapData.main.gid, true);
		}
	}
	
	/// <summary>
	/// Local-time string read back by CheckAndInitStepSpin.
	/// </summary>
	void SaveLastPauseTimeForStepSpin()
	{
		PlayerPrefs.SetString("LastPauseTimeForStepSpin", System.DateTime.Now.ToString());
	}
	
	/// <summary>
	/// Only focus loss acts. It stamps the pause time and saves viral data, then records that a
	/// life should be charged later, with the level gid, unless an interstitial is showing; a
	/// one-coin-clear game in progress is flagged for reset instead, and any other state clears
	/// both flags.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
		}
		else
		{
			SaveLastPauseTimeForStepSpin();
			SaveNewViralData();
			
			if(MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game && GameMain.main.IsDecreaseLife())
			{
				if (AdNetworkManager.isInterstitialShowing == false)
				{	
					PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsDecreasingLife), 1);
					PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.LastPlayedGid), MapData.main.gid);	// 마지막 플레이 gid 저장
				}
			}
			else if(MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game && MapData.main.mapGameType == MapGameType.OneCoinClear)
			{
				if(GameMain.main.MoveCount < MapData.main.moveCount)
				{
					// 『1코인 클리어』 도중 앱 종료 
					PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsResetOneCoinChallenge), 1);
					PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.LastPlayedGid), MapData.main.gid);	// 마지막 플레이 gid 저장
				}
			}
			else
			{
				PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsDecreasingLife), 0);
				PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsResetOneCoinChallenge), 0);
			}

		}
	}

	/// <summary>
	/// Does nothing without a result. Status 0: the first league visit opens ranking, tutorial and
	/// start popups, and later visits open ranking on a new day or after the rank button. Other
	/// statuses settle the result: promotion or demotion effect, reward lookup, reward or result
	/// popup, a reward request to the server and the ranking popup.
	/// </summary>
	public void CheckAndOpenLeagueResultPopup()
	{
		if (this.leagueResultData != null)
		{
			if (this.leagueResultData.status == 0)
			{
				if (PlayerPrefs.GetInt("LEAGUE_FIRST_STARTED", 0) == 0)
				{
					MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueRanking);
					PlayerPrefs.SetInt("LEAGUE_FIRST_STARTED", 1);

					// 튜토리얼
					MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueTutorial);
					MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueStart);
				}
				else if ((AppEventCommonParameters.IsDifferentDay(GetLastLeagueRankingDate()) == true && PlayerDataManager.isPressedByLeaguRankButton == false) ||
					PlayerDataManager.isPressedByLeaguRankButton == true)
				{
					PlayerDataManager.isPressedByLeaguRankButton = false;
					MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueRanking);
				}
			}
			else
			{
				if (this.leagueResultData.is_raising != 0)
				{
					// 승급/강등 팝업
					PopupRewardLeague pop = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardLeague) as PopupRewardLeague;
					if (pop)
					{
						pop.SetEffect(this.leagueResultData.is_raising, this.leagueResultData.league);
					}
				}

				List<PacketDataSpecLeagueReward> rewardList = MonoSingleton<ServerDataTable>.Instance.GetLeagueRewardList(this.leagueResultData.league);

				this.rewardKind_1 = ServerItemIndex.None;
				this.rewardKind_2 = ServerItemIndex.None;
				this.rewardKind_3 = ServerItemIndex.None;
				this.rewardCount_1 = 0;
				this.rewardCount_2 = 0;
				this.rewardCount_3 = 0;
				
				if ( rewardList != null && rewardList.Count > 0 )
				{
					// The first tier whose grade is at least the rank wins, so tiers are read in
					// list order: with grades 1, 3 and 10, a rank of 2 takes the second.
					for ( int i = 0 ; i < rewardList.Count ; i ++ )
					{
						if(this.leagueResultData.rank <= rewardList[i].grade)
						{
							this.rewardKind_1 = (ServerItemIndex)rewardList[i].reward_kind_1;
							this.rewardCount_1 = rewardList[i].reward_count_1;
							this.rewardKind_2 = (ServerItemIndex)rewardList[i].reward_kind_2;
							this.rewardCount_2 = rewardList[i].reward_count_2;
							this.rewardKind_3 = (ServerItemIndex)rewardList[i].reward_kind_3;
							this.rewardCount_3 = rewardList[i].reward_count_3;

							break;
						}
					}
				}

				if (this.leagueResultData.is_reward == 1)
				{
					// 하나 이상의 보상이 있는 경우 팝업.
					int rewardCount = 0;
					if (this.rewardKind_1 != ServerItemIndex.None)
						rewardCount++;
					if (this.rewardKind_2 != ServerItemIndex.None)
						rewardCount++;
					if (this.rewardKind_3 != ServerItemIndex.None)
						rewardCount++;

					// The array length is the number of set slots and entries are filled from slot
					// 1 onward; the reward popup opens only when slot 1 has a count.
					RewardItemData[] initData = new RewardItemData[rewardCount];

					if (initData.Length >= 1)
					{
						initData[0] = new RewardItemData();
						initData[0].item_index = this.rewardKind_1;
						initData[0].value = this.rewardCount_1;
					}
					if (initData.Length >= 2)
					{
						initData[1] = new RewardItemData();
						initData[1].item_index = this.rewardKind_2;
						initData[1].value = this.rewardCount_2;
					}
					if (initData.Length >= 3)
					{
						initData[2] = new RewardItemData();
						initData[2].item_index = this.rewardKind_3;
						initData[2].value = this.rewardCount_3;
					}

					if (rewardCount_1 > 0)
					{
						PopupRewardItems pop = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
						if (pop)
						{
							pop.SetDataForLeagueOnly(initData, this.leagueResultData.league, this.leagueResultData.rank, this.leagueResultData.cookie);
						}
					}
				}
				else
				{
					PopupLeagueResult pop = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueResult) as PopupLeagueResult;
					if (pop)
					{
						pop.SetPopup(this.leagueResultData.league, this.leagueResultData.rank, this.leagueResultData.cookie);
					}
				}

				// The chosen rewards are sent with the result; they are granted locally in
				// WaitNetworkLeagueReward.
				NetRequestLeagueReward.Request(new ReqPacketLeagueReward(){league = this.leagueResultData.league
					, start_date = this.leagueResultData.start_date
					, rank = this.leagueResultData.rank
					, is_raising = this.leagueResultData.is_raising
					, reward_kind_1 = (int)this.rewardKind_1
					, reward_kind_2 = (int)this.rewardKind_2
					, reward_kind_3 = (int)this.rewardKind_3
					, reward_count_1 = this.rewardCount_1
					, reward_count_2 = this.rewardCount_2
					, reward_count_3 = this.rewardCount_3
				}, WaitNetworkLeagueReward);
				
				MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLeagueRanking);			
			}
		}
	}

	/// <summary>
	/// Clears the old result before asking. Sends only when the league is unlocked and the network
	/// is verified; a null action keeps any earlier callback. Returns whether a request went out.
	/// </summary>
	public bool NetworkLeagueResult( Action action = null )
	{
		this.leagueResultData = null;
		var isRequested = false;
		if (this.IsEnableLeague() == true && MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			if( action != null )
				this.leagueResutCallBack = action;	

			NetRequestLeagueResult.Request(WaitNetworkLeagueResult);
			isRequested = true;
		}

		return isRequested;
	}
	
	void WaitNetworkLeagueInfoInLobby(ResPacketLeagueInfo res)
	{
		if (res != null && res.IsError() == false)
		{
			if (res.m_LEAGUE_INFO != null && res.m_LEAGUE_INFO.league != null)
			{
				// Closing time is now plus the remaining seconds; cookie, myInfo and the current
				// league are taken from the reply.
				int inteval = res.m_LEAGUE_INFO.league.info.remain_time;
				LeagueClosingTime = Utils.ConvertToTimestamp(DateTime.UtcNow) + inteval;
				leagueRisingCondition = res.m_LEAGUE_INFO.league.info.rising_condition;
				Cookie = res.m_LEAGUE_INFO.league.info.cookie;
				this.myInfo = res.m_LEAGUE_INFO.myinfo;
				this.CurrentLeague = res.m_LEAGUE_INFO.league.info.lid;

				this.CurrentLeague = res.m_LEAGUE_INFO.league.info.lid;
			}
		}
	}
	
	/// <summary>
	/// A valid reply stores the result and, when still eligible, asks for league info. The callback
	/// runs once, even after an error or empty reply, and is then cleared.
	/// </summary>
	void WaitNetworkLeagueResult(ResPacketLeagueResult res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();

		if (res != null && res.IsError() == false)
		{
			if (this.IsEnableLeague() == true && MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
			{
				NetRequestLeagueInfo.Request(WaitNetworkLeagueInfoInLobby);
			}
			
			this.leagueResultData = res.m_LEAGUE_RESULT.league_result;
		}

		if( this.leagueResutCallBack != null )
		{
			this.leagueResutCallBack.Invoke();
			this.leagueResutCallBack = null;
		}

	}
	
	void WaitNetworkLeagueReward(ResPacketLeagueReward res)
	{
		if (res != null && res.IsError() == false)
		{
			// Levels gained since the league began, reported with the result events.
			int level = CurrentLevelNo - this.leagueResultData.start_level;
			
			SetCoin(res.m_LEAGUE_REWARD.myinfo.coin);
			Cookie = res.m_LEAGUE_REWARD.league_info.info.cookie;
			
			//승급이면
			if (this.leagueResultData.is_raising > 0)
			{
				// Promotion reports the next league capped at 7, demotion the previous one floored
				// at 1, otherwise the same league.
				MonoSingleton<AppEventManager>.Instance.SendAppEventLeagueResultUp((LeagueType)this.leagueResultData.league, this.rewardKind_1, this.rewardCount_1, this.leagueResultData.rank, level, this.leagueResultData.total_user, res.m_LEAGUE_REWARD.league_info.rewarded_later);
				MonoSingleton<AppEventManager>.Instance.SendAppEventLeagueStarted((LeagueType)Mathf.Min(this.leagueResultData.league + 1, 7));
			}
			else if (this.leagueResultData.is_raising < 0)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventLeagueResultDown((LeagueType)this.leagueResultData.league, this.leagueResultData.rank, level, this.leagueResultData.total_user);
				
				MonoSingleton<AppEventManager>.Instance.SendAppEventLeagueStarted((LeagueType)Mathf.Max(this.leagueResultData.league - 1, 1));
			}
			else
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventLeagueStarted((LeagueType)this.leagueResultData.league);
			}
			
			// 리그 리워드 처리
			if (this.rewardKind_1 != ServerItemIndex.None)
			{
				RewardServerItem(this.rewardKind_1, this.rewardCount_1, AppEventManager.ItemEarnedBy.League);
			}
			if (this.rewardKind_2 != ServerItemIndex.None)
			{
				RewardServerItem(this.rewardKind_2, this.rewardCount_2, AppEventManager.ItemEarnedBy.League);
			}
			if (this.rewardKind_3 != ServerItemIndex.None)
			{
				RewardServerItem(this.rewardKind_3, this.rewardCount_3, AppEventManager.ItemEarnedBy.League);
			}

			// Status 0 marks the result settled, so a later CheckAndOpenLeagueResultPopup takes
			// the ranking path.
			this.leagueResultData.status = 0;
		}
	}
	
	//리그 팝업 타이머 갱신
	public int GetLeagueRemainTime()
	{
		// Seconds to league close, floored at 0.
		return Mathf.Max (0, this.LeagueClosingTime - Utils.ConvertToTimestamp (DateTime.UtcNow));
	}

	// 콘텐츠 레벨 도달 여부
	public bool IsEnableLeague()
	{
		if (this.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.leagueStartLevel)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires the plus-move unlock level; non-payers qualify at exactly 3 consecutive failures,
	/// payers at 4, 6, 8 or 10.
	/// </summary>
	public bool CheckEnhancedBoosterPackCondition()
	{
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.GetBoosterUnlockLevel(Booster.BoosterType.PrePlusMove))
		{

			if (!MonoSingleton<PlayerDataManager>.Instance.IsPayUser() && sequenceFailCount == 3)
			{
				return true;
			}
			else if (MonoSingleton<PlayerDataManager>.Instance.IsPayUser())
			{
				if (sequenceFailCount == 4 || sequenceFailCount == 6 || sequenceFailCount == 8 || sequenceFailCount == 10)
				{
					return true;
				}
			}
		}

		return false;
	}

	//=======================================================
	// 로컬 저장 / 불러오기
	//=======================================================
	void LoadUserSignedKey()
	{
		this.UserSignedKey = ObscuredPrefs.GetString(KEY_UID, string.Empty);
	}

	void SaveUserSignedKey()
	{
		ObscuredPrefs.SetString(KEY_UID, this.UserSignedKey);
	}

	/// <summary>
	/// Builds a JSON map of the main save keys and values, including every booster count and
	/// first-receive flag; any exception yields an empty string.
	/// </summary>
	public string GetJsonSaveDataForBackup()
	{
		try
		{
			Dictionary<string, object> saveData = new Dictionary<string, object>();
			saveData[KEY_UID] = this.UserSignedKey;
			saveData[KEY_DEVICE_ID] = PlayerPrefs.GetString(KEY_DEVICE_ID, string.Empty);
			saveData[KEY_LIFE] = LifeCount;
			saveData[KEY_LIFE_TIME] = lastLifeTick;
			saveData[KEY_WATER] = WaterCount;
			saveData[KEY_WATER_TIME] = lastWaterTick;
			saveData[KEY_LEVEL] = CurrentLevelNo;
			saveData[KEY_EPISODE] = CurrentEpisode;
			saveData[KEY_STAR_CANDY] = StarCandyCount;
			saveData[KEY_TREE_CODE] = CurrentTreeCode;
			saveData[KEY_TREE_STATUS] = CurrentTreeDepth;
			for (int i = 0; i < BoosterCount.Length; i++)
			{
				saveData[KEY_HEADER_BOOSTER + i] = BoosterCount[i];
				saveData[KEY_HEADER_BOOSTER_IS_FIRST + i] = IsFirstBoosterReceived[i];
			}
			saveData[KEY_UNLOCK_TREE_LIST] = JsonWriter.Serialize(UnlockTreeList.ToArray());
			return JsonWriter.Serialize(saveData);
		}
		catch (Exception)
		{
		}
		return string.Empty;
	}

	void SaveLevelPosition()
	{
		ObscuredPrefs.SetInt(KEY_LEVEL, CurrentLevelNo);
		ObscuredPrefs.SetInt(KEY_EPISODE, CurrentEpisode);
	}

	void LoadLevelPosition()
	{
		CurrentLevelNo = ObscuredPrefs.GetInt(KEY_LEVEL, 1);
		CurrentEpisode = ObscuredPrefs.GetInt(KEY_EPISODE, 1);
	}

	public void SaveTitleLoaderBundleNameData()
	{
		if (!string.IsNullOrEmpty(titleLoaderBundleName))
		{
			ObscuredPrefs.SetString(KEY_TITLE_LOADER_BUNDLE_NAME, titleLoaderBundleName);
		}
	}

	public void LoadTitleLoaderBundleNameData()
	{
		titleLoaderBundleName = ObscuredPrefs.GetString(KEY_TITLE_LOADER_BUNDLE_NAME, "title_loader_default");
	}

	/// <summary>
	/// The unlimited life end is stored as a timestamp of its local DateTime value.
	/// </summary>
	void SaveLifeData()
	{
		ObscuredPrefs.SetInt(KEY_LIFE, LifeCount);
		ObscuredPrefs.SetInt(KEY_LIFE_TIME, lastLifeTick);
		ObscuredPrefs.SetInt(KEY_LIFE_UNLIMIT_END_TIME, Utils.ConvertToTimestamp(UnlimitLifeEndDateTime));
	}

	/// <summary>
	/// A saved tick in the future is pulled back to now without a refill; otherwise lives earned
	/// while away are credited before LoadLife enables the FixedUpdate refills.
	/// </summary>
	void LoadLifeData()
	{
		LifeCount = ObscuredPrefs.GetInt(KEY_LIFE, DefaultLife);
		lastLifeTick = ObscuredPrefs.GetInt(KEY_LIFE_TIME, Utils.ConvertToTimestamp(DateTime.UtcNow));
		if (lastLifeTick > Utils.ConvertToTimestamp(DateTime.UtcNow))
		{
			lastLifeTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		}
		else
		{
			RefreshLifeTime(AppEventManager.ItemEarnedBy.Timed_Replenish__x__While_Gone);
		}

		int unlimitEndTick = ObscuredPrefs.GetInt(KEY_LIFE_UNLIMIT_END_TIME, Utils.ConvertToTimestamp(DateTime.Now));
		UnlimitLifeEndDateTime = Utils.UnixTimeStampToDateTime(unlimitEndTick);
		LoadLife = true;
	}

	/// <summary>
	/// Writes every slot and flushes.
	/// </summary>
	public void SaveBoosterData()
	{
		for (int i = 0; i < BoosterCount.Length; i++)
		{
			ObscuredPrefs.SetInt(KEY_HEADER_BOOSTER + i, (int)BoosterCount[i]);
		}
		ObscuredPrefs.Save();
	}

	void LoadBoosterData()
	{
		for (int i = 0; i < BoosterCount.Length; i++)
		{
			BoosterCount[i] = ObscuredPrefs.GetInt(KEY_HEADER_BOOSTER + i, 0);
		}
	}

	/// <summary>
	/// Sets the flag and persists it, without a flush.
	/// </summary>
	public void SaveDefaultBoosterReceive(Booster.BoosterType boosterType)
	{
		int index = (int)boosterType;
		IsFirstBoosterReceived[index] = true;
		ObscuredPrefs.SetBool(KEY_HEADER_BOOSTER_IS_FIRST + index, true);
	}

	void SaveWaterData()
	{
		ObscuredPrefs.SetInt(KEY_WATER, WaterCount);
		ObscuredPrefs.SetInt(KEY_WATER_TIME, lastWaterTick);
	}

	/// <summary>
	/// Mirrors LoadLifeData for water, asking RefreshWaterTime to raise the popup flag for water
	/// gained while away, and saves the result.
	/// </summary>
	void LoadWaterData()
	{
		WaterCount = ObscuredPrefs.GetInt(KEY_WATER, 0);
		lastWaterTick = ObscuredPrefs.GetInt(KEY_WATER_TIME, Utils.ConvertToTimestamp(DateTime.UtcNow));
		if (lastWaterTick > Utils.ConvertToTimestamp(DateTime.UtcNow))
		{
			lastWaterTick = Utils.ConvertToTimestamp(DateTime.UtcNow);
		}
		else
		{
			RefreshWaterTime(AppEventManager.ItemEarnedBy.Timed_Replenish__x__While_Gone, true);
		}
		loadedWater = true;
		SaveWaterData();
	}

	void SaveStarCandyData()
	{
		ObscuredPrefs.SetInt(KEY_STAR_CANDY, StarCandyCount);
	}

	void LoadStarCandyData()
	{
		StarCandyCount = ObscuredPrefs.GetInt(KEY_STAR_CANDY, 0);
	}

	void SaveGretelsTreeStatus()
	{
		ObscuredPrefs.SetInt(KEY_TREE_CODE, CurrentTreeCode);
		ObscuredPrefs.SetInt(KEY_TREE_STATUS, CurrentTreeDepth);
	}

	void LoadGretelsTreeStatus()
	{
		CurrentTreeCode = ObscuredPrefs.GetInt(KEY_TREE_CODE, 1);
		CurrentTreeDepth = ObscuredPrefs.GetInt(KEY_TREE_STATUS, 0);
	}

	/// <summary>
	/// Missing data or "{}" leaves the current list unchanged.
	/// </summary>
	public void LoadTreeFruitsData()
	{
		string json = ObscuredPrefs.GetString(KEY_TREE_FRUITS);
		if (!string.IsNullOrEmpty(json) && json != "{}")
		{
			TreeFruitReward[] rewards = JsonReader.Deserialize<TreeFruitReward[]>(json);
			OpenedTreeFruitsRewards = new List<TreeFruitReward>(rewards);
		}
	}

	public void SaveTreeFruitsData()
	{
		ObscuredPrefs.SetString(KEY_TREE_FRUITS, JsonWriter.Serialize(OpenedTreeFruitsRewards.ToArray()));
	}

	public void LoadUnlockTreeList()
	{
		string json = ObscuredPrefs.GetString(KEY_UNLOCK_TREE_LIST);
		if (!string.IsNullOrEmpty(json) && json != "{}")
		{
			int[] trees = JsonReader.Deserialize<int[]>(json);
			UnlockTreeList = new List<int>(trees);
		}
	}

	public void SaveUnlockTreeList()
	{
		ObscuredPrefs.SetString(KEY_UNLOCK_TREE_LIST, JsonWriter.Serialize(UnlockTreeList.ToArray()));
	}

	/// <summary>
	/// Saves and applies both options at once.
	/// </summary>
	public void SaveOptionSound()
	{
		PlayerPrefs.SetInt(KEY_OPTION_SOUND_BGM, IsOnSoundBGM ? 1 : 0);
		PlayerPrefs.SetInt(KEY_OPTION_SOUND_EFFECT, IsOnSoundEffect ? 1 : 0);
		SoundManager.SetVolumeMusic(IsOnSoundBGM ? 1f : 0f);
		SoundManager.Instance.offTheSFX = !IsOnSoundEffect;
	}

	void LoadOptionSound()
	{
		int bgm = PlayerPrefs.GetInt(KEY_OPTION_SOUND_BGM, 1);
		int effect = PlayerPrefs.GetInt(KEY_OPTION_SOUND_EFFECT, 1);
		IsOnSoundBGM = bgm == 1;
		IsOnSoundEffect = effect == 1;
	}

	public void SaveGameBuff()
	{
		ObscuredPrefs.SetInt(KEY_GAME_BUFF_ID, GameBuffID);
		ObscuredPrefs.SetInt(KEY_GAME_BUFF_END_TIME, Utils.ConvertToTimestamp(GameBuffEndDateTime));
	}

	/// <summary>
	/// With nothing saved the end defaults to now, so no buff is active.
	/// </summary>
	public void LoadGameBuff()
	{
		GameBuffID = ObscuredPrefs.GetInt(KEY_GAME_BUFF_ID, 0);
		int endTick = ObscuredPrefs.GetInt(KEY_GAME_BUFF_END_TIME, Utils.ConvertToTimestamp(DateTime.Now));
		GameBuffEndDateTime = Utils.UnixTimeStampToDateTime(endTick);
	}

	/// <summary>
	/// Without a saved date the default is one day ago, so the first check sees a different day.
	/// </summary>
	public DateTime GetStepSpinDate()
	{
		int tick = ObscuredPrefs.GetInt(KEY_STEP_SPIN_DATE, Utils.ConvertToTimestamp(DateTime.Now.AddDays(-1)));
		return Utils.UnixTimeStampToDateTime(tick);
	}

	public void SaveStepSpinDateToToday()
	{
		ObscuredPrefs.SetInt(KEY_STEP_SPIN_DATE, Utils.ConvertToTimestamp(DateTime.Now));
	}

	/// <summary>
	/// Same one-day-ago default as GetStepSpinDate.
	/// </summary>
	public DateTime GetLastLeagueRankingDate()
	{
		int tick = ObscuredPrefs.GetInt(KEY_LEAGUE_RANKING_DATE, Utils.ConvertToTimestamp(DateTime.Now.AddDays(-1)));
		return Utils.UnixTimeStampToDateTime(tick);
	}

	public void SaveLeagueRankingDateToToday()
	{
		ObscuredPrefs.SetInt(KEY_LEAGUE_RANKING_DATE, Utils.ConvertToTimestamp(DateTime.Now));
	}

	/// <summary>
	/// Same one-day-ago default as GetStepSpinDate.
	/// </summary>
	public DateTime GetLastPlayedDailyBonusLevelDate()
	{
		int tick = ObscuredPrefs.GetInt(KEY_DAILY_BONUS_LEVEL_DATE, Utils.ConvertToTimestamp(DateTime.Now.AddDays(-1)));
		return Utils.UnixTimeStampToDateTime(tick);
	}

	public void SaveDailyBonusLevelPlayDateToToday()
	{
		ObscuredPrefs.SetInt(KEY_DAILY_BONUS_LEVEL_DATE, Utils.ConvertToTimestamp(DateTime.Now));
	}

	/// <summary>
	/// Overwrites today's weekday entry and saves the whole map as JSON.
	/// </summary>
	public void SaveDailyBonusLevelHistory(int numOfGift)
	{
		DailyBonusLevelHistory[DateTime.Now.DayOfWeek] = numOfGift;
		ObscuredPrefs.SetString(KEY_DAILY_BONUS_LEVEL_HISTORY, JsonWriter.Serialize(DailyBonusLevelHistory));
	}

	/// <summary>
	/// Clears when a week may have passed: 7 days or more since the last login, or a weekday number
	/// below the last login's with Sunday as 0, such as last login Friday and now Monday. Otherwise
	/// the stored map is rebuilt by matching its keys against DayOfWeek names; unmatched keys are
	/// dropped, and an empty map keeps the current history.
	/// </summary>
	public void LoadDailyBounusLevelHistory()
	{
		// 한 주가 지났으면 기록 초기화
		if ((DateTime.Now - lastLoginDateTime).TotalDays >= 7 || (int)DateTime.Now.DayOfWeek < (int)lastLoginDateTime.DayOfWeek)
		{
			DailyBonusLevelHistory.Clear();
			ObscuredPrefs.SetString(KEY_DAILY_BONUS_LEVEL_HISTORY, JsonWriter.Serialize(DailyBonusLevelHistory));
			return;
		}

		string json = ObscuredPrefs.GetString(KEY_DAILY_BONUS_LEVEL_HISTORY);
		if (string.IsNullOrEmpty(json))
			return;

		Dictionary<string, int> savedHistory = JsonReader.Deserialize<Dictionary<string, int>>(json);
		Dictionary<DayOfWeek, int> history = new Dictionary<DayOfWeek, int>();
		if (savedHistory.Count > 0)
		{
			foreach (string dayName in savedHistory.Keys)
			{
				foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
				{
					if (dayName == day.ToString())
					{
						history.Add(day, savedHistory[dayName]);
					}
				}
			}
			DailyBonusLevelHistory = history;
		}
	}
}
