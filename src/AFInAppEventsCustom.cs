/*
 * String constants that name custom in-app analytics events, added to those inherited from
 * AFInAppEvents: first-session level milestones, first-session failure, episode clears, a spin
 * step, reward-ad views and running out of lives.
 */
using UnityEngine;

public class AFInAppEventsCustom : AFInAppEvents {
	public const string FirstSessionClearedLevel10 = "1st_session_cleared_level_10";
	public const string FirstSessionClearedLevel20 = "1st_session_cleared_level_20";
	public const string FirstSessionClearedLevel30 = "1st_session_cleared_level_30";
	public const string DZeroSecondSession = "d0_2nd_session";
	public const string DZeroNoMoreLives = "d0_no_more_lives";
	public const string DZeroPurchase = "d0_purchase";
	public const string StartWithFB = "start_with_FB";
	public const string FirstSessionLevelFailed = "1st_session_level_failed";
	public const string StepSpin03 = "step_spin_03";
	public const string ClearedEpisode01 = "cleared_episode_01";
	public const string ClearedEpisode02 = "cleared_episode_02";
	public const string WatchRewardAD = "watch_reward_ad";
	public const string NoMoreLives = "no_more_lives";
}
