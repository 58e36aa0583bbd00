/*
 * Wraps Google Play Games through Unity's Social API to sign in, show leaderboards and
 * achievements, and report scores and unlocked achievements. Start activates the Play Games
 * platform and tries a silent sign-in. A successful callback stores the local user, and until that
 * user is set the two report methods only log. Stage ids and jersey types map to leaderboard ids,
 * challenge types map to achievement ids, and a null id means there is no mapping. The button
 * handler logs a Flurry event and then signs in, shows achievements or shows a leaderboard,
 * depending on sign-in state and its arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public class SocialManager : Singleton<SocialManager> 
{
	/// <summary>
	/// Set only by a successful authentication callback. It stays null after a failure, which
	/// blocks score and achievement reporting.
	/// </summary>
	private UnityEngine.SocialPlatforms.ILocalUser User;

	void Start () 
	{
		Debug.Log("SocialManager --- Started.");

		// Activation makes Play Games the Social.Active platform that the type checks below rely
		// on. The silent sign-in shows no login dialog at launch.
		PlayGamesPlatform.Activate();
		Auth(true);
	}

	public void Init()
	{
		Debug.Log( "SocialManager --- Created." );
	}

	public void Auth(bool silent = false)
	{
		Debug.Log("SocialManager --- Auth.");

		// When another platform is active, no authentication is attempted and User stays null.
		if (Social.Active is PlayGamesPlatform)
		{
			((PlayGamesPlatform)Social.Active).Authenticate(ProcessAuthentication, silent);
		}
	}

	void ProcessAuthentication(bool success)
	{
		if (success) 
		{
			Debug.Log("SocialManager --- Authenticated social platform.");
			User = Social.localUser;
		}
		else
		{
			Debug.Log("SocialManager --- Failed to authenticate social platform.");
		}
	}

	public void ShowLeaderboard(JerseyType type = JerseyType.UNKNOWN, int stageId = -1)
	{
		// A null id comes from jersey types with no leaderboard and from stage ids above 21. Both
		// fall back to the generic leaderboard list.
		string leaderboardId = GetLeaderboardId(type, stageId);
		if(leaderboardId != null)
		{
			// If Play Games is not the active platform, even a known id opens the generic UI
			// instead of that board.
			if (Social.Active is PlayGamesPlatform) 
			{
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
				Debug.Log("SocialManager --- Showing leaderboard UI - " + leaderboardId);
			} 
			else 
			{
				Social.ShowLeaderboardUI();
				Debug.Log("SocialManager --- Showing generic leaderboard UI - because GooglePlay is not available");
			}
		}
		else
		{
			Social.ShowLeaderboardUI();
			Debug.Log("SocialManager --- Showing generic leaderboard UI.");
		}
	}

	public void ReportLeaderboardScore(long score, JerseyType type = JerseyType.UNKNOWN, int stageId = -1)
	{
		// A signed-in user and a mapped leaderboard are both required. Otherwise the score is only
		// logged and dropped, not queued.
		if (User != null) 
		{
			string leaderboardId = GetLeaderboardId(type, stageId);
			if(leaderboardId != null)
			{
				Social.ReportScore(score, leaderboardId, ReportLeaderboardScoreCallback);
				Debug.Log("SocialManager --- Reporting leaderboard score, score: " + score.ToString("0.0000") + ", on leaderboard: " + leaderboardId);
			}
			else
			{
				Debug.Log("SocialManager --- Couldnt report leaderboard score because leaderboardId is NULL - JerseyType: " + type.ToString() + ", stageId: " + stageId);
			}
		} 
		else 
		{
			Debug.Log("SocialManager --- Couldnt report leaderboard score because user is not logged in.");
		}
	}

	private static string GetLeaderboardId(JerseyType type = JerseyType.UNKNOWN, int stageId = -1)
	{
		string leaderboardId = null;

		// A positive stage id takes priority over the jersey type, so (YELLOW, 3) goes to the
		// stage 3 board. Stage ids from 22 upward leave the id null.
		if(stageId > 0)
		{
			switch(stageId)
			{
				case 1:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_1";
					break;
				case 2:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_2";
					break;
				case 3:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_3";
					break;
				case 4:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_4";
					break;
				case 5:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_5";
					break;
				case 6:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_6";
					break;
				case 7:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_7";
					break;
				case 8:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_8";
					break;
				case 9:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_9";
					break;
				case 10:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_10";
					break;
				case 11:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_11";
					break;
				case 12:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_12";
					break;
				case 13:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_13";
					break;
				case 14:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_14";
					break;
				case 15:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_15";
					break;
				case 16:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_16";
					break;
				case 17:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_17";
					break;
				case 18:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_18";
					break;
				case 19:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_19";
					break;
				case 20:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_20";
					break;
				case 21:
					leaderboardId = "YOUR_LEADERBOARD_ID_STAGE_21";
					break;
			}
		}
		else
		{
			// Reached for stageId 0 or below. WHITE is explicitly null, and UNKNOWN or any
			// unlisted type also leaves the id null.
			switch(type)
			{
				case JerseyType.YELLOW:
					leaderboardId = "YOUR_LEADERBOARD_ID_YELLOW";
					break;
				case JerseyType.GREEN:
					leaderboardId = "YOUR_LEADERBOARD_ID_GREEN";
					break;
				case JerseyType.POLKA:
					leaderboardId = "YOUR_LEADERBOARD_ID_POLKA";
					break;
				case JerseyType.WHITE:
					leaderboardId = null;
					break;
				case JerseyType.TEAM:
					leaderboardId = "YOUR_LEADERBOARD_ID_TEAM";
					break;
			}
		}

		return leaderboardId;
	}

	private void ReportLeaderboardScoreCallback(bool result)
	{
		if (result) 
		{
			Debug.Log("SocialManager --- Successfully reported leaderboard score.");
		} 
		else 
		{
			Debug.Log("SocialManager --- Failed to report leaderboard score.");
		}
	}

	private void SubmitScoreSucceeded(string leaderboardId)
	{
		Debug.Log("SocialManager -- SubmitScoreSucceeded " + leaderboardId);
	}

	private void SubmitScoreFailed(string leaderboardId, string error)
	{
		Debug.Log("SocialManager -- SubmitScoreFailed " + leaderboardId + " " + error);
	}

	public void ShowAchievements()
	{
		Debug.Log("SocialManager --- Showing achievement UI.");
		Social.ShowAchievementsUI();
	}

	public void ReportAchievement(ChallengeType challengeType)
	{
		if (User != null) 
		{
			string achievementId = GetAchievementId(challengeType);
			if(achievementId != null)
			{
				// Reporting 100 percent progress unlocks the achievement in one call, so each
				// challenge type is all-or-nothing here.
				Social.ReportProgress(achievementId, 100.0f, ReportAchievementCallback);
				Debug.Log("SocialManager --- Reported achievement with id: " + achievementId);
			}
			else
			{
				Debug.Log("SocialManager --- Couldnt report achievement because there is a problem with achievements - id: " + (achievementId == null ? "NULL" : achievementId));
			}

		} 
		else 
		{
			Debug.Log("SocialManager --- Couldnt report achievement because user is not logged in.");
		}
	}

	private static string GetAchievementId(ChallengeType challengeType)
	{
		string id = null;

		// Challenge types without a case return null, and ReportAchievement then logs instead of
		// reporting.
		switch(challengeType)
		{
			case ChallengeType.ALL_TEAM_OBJECTIVES_IN_A_TOUR:
				id = "YOUR_ACHIEVEMENT_ID_1";
				break;
			case ChallengeType.ALL_MAIN_AND_SECONDARY_TEAM_OBJECTIVES_IN_A_TOUR:
				id = "YOUR_ACHIEVEMENT_ID_2";
				break;
			case ChallengeType.ALL_MAIN_AND_BONUS_TEAM_OBJECTIVES_IN_A_TOUR:
				id = "YOUR_ACHIEVEMENT_ID_3";
				break;
			case ChallengeType.ALL_SECONDARY_AND_BONUS_TEAM_OBJECTIVES_IN_A_TOUR:
				id = "YOUR_ACHIEVEMENT_ID_4";
				break;
			case ChallengeType.ALL_MAIN_TEAM_OBJECTIVES_IN_A_TOUR:
				id = "YOUR_ACHIEVEMENT_ID_5";
				break;
			case ChallengeType.ALL_SECONDARY_TEAM_OBJECTIVES_IN_A_TOUR:
				id = "YOUR_ACHIEVEMENT_ID_6";
				break;
			case ChallengeType.COMPLETE_ALL_BRONZE_CHALLENGES:
				id = "YOUR_ACHIEVEMENT_ID_7";
				break;
			case ChallengeType.COMPLETE_ALL_SILVER_CHALLENGES:
				id = "YOUR_ACHIEVEMENT_ID_8";
				break;
			case ChallengeType.COMPLETE_ALL_GOLD_CHALLENGES:
				id = "YOUR_ACHIEVEMENT_ID_9";
				break;
			case ChallengeType.COMPLETE_ALL_CHALLENGES:
				id = "YOUR_ACHIEVEMENT_ID_10";
				break;
			case ChallengeType.WIN_YELLOW_WITH_NOT_LEADER:
				id = "YOUR_ACHIEVEMENT_ID_11";
				break;
			case ChallengeType.BE_VIRTUAL_YELLOW_JERSEY:
				id = "YOUR_ACHIEVEMENT_ID_12";
				break;
			case ChallengeType.WIN_TOUR_WITH_SILVER_TEAM:
				id = "YOUR_ACHIEVEMENT_ID_13";
				break;
			case ChallengeType.GET_ANY_PODIUM_WITH_BRONZE_TEAM:
				id = "YOUR_ACHIEVEMENT_ID_14";
				break;
			case ChallengeType.FULLY_UPGREDED_BIKE:
				id = "YOUR_ACHIEVEMENT_ID_15";
				break;
			case ChallengeType.ALL_BIKE_PARTS_UPGRADED_AT_LEAST_ONCE:
				id = "YOUR_ACHIEVEMENT_ID_16";
				break;
			case ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_2:
				id = "YOUR_ACHIEVEMENT_ID_17";
				break;
			case ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_3:
				id = "YOUR_ACHIEVEMENT_ID_18";
				break;
			case ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_4:
				id = "YOUR_ACHIEVEMENT_ID_19";
				break;
			case ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_5:
				id = "YOUR_ACHIEVEMENT_ID_20";
				break;
			case ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_6:
				id = "YOUR_ACHIEVEMENT_ID_21";
				break;
			case ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_7:
				id = "YOUR_ACHIEVEMENT_ID_22";
				break;
		}

		return id;
	}

	private void ReportAchievementCallback(bool result)
	{
		if (result) 
		{
			Debug.Log("SocialManager --- Successfully reported achievement progress.");
		} 
		else 
		{
			Debug.Log("SocialManager --- Failed to report achievement.");
		}
	}

	private void UpdateAchievementSucceeded(string achievementId)
	{
		Debug.Log("SocialManager --- Successfully reported achievement progress: " + achievementId);
	}

	private void UpdateAchievementFailed(string achievementId, string error)
	{
		Debug.Log("SocialManager --- Failed to report achievement: " + achievementId + " " + error);
	}

	/// <summary>
	/// The defaults (UNKNOWN, -1) mean the achievements button; any other pair opens a leaderboard.
	/// </summary>
	public void OnGameCenterButtonClick(JerseyType type = JerseyType.UNKNOWN, int stageId = -1)
	{
		Singleton<FlurryStatistics>.Instance.PanelVisited(9);

		System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
		// stage_tour_ID joins the first letter of the league category name with CurrentEtapeId
		// minus 4, so a CurrentEtapeId of 7 gives "stage3". With no player or no league, the value
		// is "0".
		if(Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
		{
			parameters.Add ("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4));
		}
		else
		{
			parameters.Add ("stage_tour_ID", "0");
		}
		// Reads the FlurryStatistics counter at index 9, the same panel index passed to
		// PanelVisited above.
		parameters.Add ("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[9].ToString());
		FlurryHelper.LogEvent("nav_game_center" , parameters);

		// Counts as signed in only when Play Games is the active platform and it reports an
		// authenticated session.
		bool isAuthenticated = Social.Active is PlayGamesPlatform && ((PlayGamesPlatform)Social.Active).IsAuthenticated();

		// A click while signed out starts an interactive sign-in and opens no UI, so the user has
		// to click again after signing in.
		if(!isAuthenticated)
		{
			Debug.Log("SocialManager --- Button clicked but not loged int, trying to Authenticate.");
			Auth(false);
		}
		else if(type == JerseyType.UNKNOWN && stageId == -1)
		{
			Debug.Log("SocialManager --- Button clicked - to show achievements.");
			ShowAchievements();
		}
		else
		{
			Debug.Log("SocialManager --- Button clicked - to show leaderboards.");
			ShowLeaderboard(type, stageId);
		}
	}

	/// <summary>
	/// Static per-frame helper: the caller keeps the timer and must pass the returned value back on
	/// the next frame. The button and icon refresh at most every 5 seconds, and only while the
	/// sprite's grandparent object is active.
	/// </summary>
	public static float UpdateGameCenterButton(bool enabled, UISprite buttonSprite, GameObject button, float updateTimer, bool achievement = false)
	{
		updateTimer -= Time.deltaTime;
		// While that object is hidden, the timer keeps dropping below zero, so the refresh happens
		// on the first frame it is visible again.
		if(updateTimer <= 0 && buttonSprite.parent.parent.gameObject.activeSelf && buttonSprite.parent.parent.gameObject.activeInHierarchy)
		{
			updateTimer = 5.0f;

			bool isAuthenticated = Social.Active is PlayGamesPlatform && ((PlayGamesPlatform)Social.Active).IsAuthenticated();

			// Visibility comes from the caller's enabled flag, not from sign-in state; sign-in
			// state changes only the icon.
			button.SetActive(enabled);
			// Signed out shows the sign-in icon. Signed in shows the achievements icon when
			// achievement is true and the leaderboards icon otherwise.
			buttonSprite.spriteName = ((!isAuthenticated) ? "googlePlayGamesSingInIcon" : ((achievement) ? "googlePlayGamesAchievementsIcon" : "googlePlayGamesLeaderboardsIcon"));
		}

		return updateTimer;
	}
}
