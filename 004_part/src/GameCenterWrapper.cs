using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// GameCenter singleton.
/// 
/// This is a fake game center for the demo. It does nothing.
/// </summary>
public class GameCenterWrapper : ManagerSingleton<GameCenterWrapper>
{
	// LEADERBOARDS
	/// <summary>
	/// The _lb_id_highscore.
	/// </summary>
	public static readonly string _lb_id_highscore = "YOUR_LEADERBOARD_ID_HIGHSCORE";
	/// <summary>
	/// The _lb_id_coincollector.
	/// </summary>
	public static readonly string _lb_id_coincollector = "YOUR_LEADERBOARD_ID_COINCOLLECTOR";
	/// <summary>
	/// The _lb_id_killcount.
	/// </summary>
	public static readonly string _lb_id_killcount = "YOUR_LEADERBOARD_ID_KILLCOUNT";
	/// <summary>
	/// The _lb_id_completiontimeworld1.
	/// </summary>
	public static readonly string _lb_id_completiontimeworld1 = "YOUR_LEADERBOARD_ID_COMPLETIONTIMEWORLD1";
	/// <summary>
	/// The _lb_id_completiontimeworld2.
	/// </summary>
	public static readonly string _lb_id_completiontimeworld2 = "YOUR_LEADERBOARD_ID_COMPLETIONTIMEWORLD2";
	/// <summary>
	/// The _lb_id_completiontimeworld3.
	/// </summary>
	public static readonly string _lb_id_completiontimeworld3 = "YOUR_LEADERBOARD_ID_COMPLETIONTIMEWORLD3";
	/// <summary>
	/// The _lb_id_completiontimeworld4.
	/// </summary>
	public static readonly string _lb_id_completiontimeworld4 = "YOUR_LEADERBOARD_ID_COMPLETIONTIMEWORLD4";


	// ACHIEVEMENTS
	/// <summary>
	/// The _ach_id_intensivetraining.
	/// </summary>
	public static readonly string _ach_id_intensivetraining = "YOUR_ACHIEVEMENT_ID_INTENSIVETRAINING";
	/// <summary>
	/// The _ach_id_savetheprincess.
	/// </summary>
	public static readonly string _ach_id_savetheprincess = "YOUR_ACHIEVEMENT_ID_SAVETHEPRINCESS";
	/// <summary>
	/// The _ach_id_onemanstanding.
	/// </summary>
	public static readonly string _ach_id_onemanstanding = "YOUR_ACHIEVEMENT_ID_ONEMANSTANDING";
	/// <summary>
	/// The _ach_id_thegolddigger.
	/// </summary>
	public static readonly string _ach_id_thegolddigger = "YOUR_ACHIEVEMENT_ID_THEGOLDDIGGER";
	/// <summary>
	/// The _ach_id_survivor.
	/// </summary>
	public static readonly string _ach_id_survivor = "YOUR_ACHIEVEMENT_ID_SURVIVOR";
	/// <summary>
	/// The _ach_id_thekiller.
	/// </summary>
	public static readonly string _ach_id_thekiller = "YOUR_ACHIEVEMENT_ID_THEKILLER";
	/// <summary>
	/// The _ach_id_myprecious.
	/// </summary>
	public static readonly string _ach_id_myprecious = "YOUR_ACHIEVEMENT_ID_MYPRECIOUS";
	/// <summary>
	/// The _ach_id_immortal.
	/// </summary>
	public static readonly string _ach_id_immortal = "YOUR_ACHIEVEMENT_ID_IMMORTAL";
	/// <summary>
	/// The _ach_id_imrich.
	/// </summary>
	public static readonly string _ach_id_imrich = "YOUR_ACHIEVEMENT_ID_IMRICH";
	/// <summary>
	/// The _ach_id_coldblooded.
	/// </summary>
	public static readonly string _ach_id_coldblooded = "YOUR_ACHIEVEMENT_ID_COLDBLOODED";
	/// <summary>
	/// The _ach_id_ironman.
	/// </summary>
	public static readonly string _ach_id_ironman = "YOUR_ACHIEVEMENT_ID_IRONMAN";
	/// <summary>
	/// The _ach_id_thecoinmaster.
	/// </summary>
	public static readonly string _ach_id_thecoinmaster = "YOUR_ACHIEVEMENT_ID_THECOINMASTER";
	/// <summary>
	/// The _ach_id_massmurderer.
	/// </summary>
	public static readonly string _ach_id_massmurderer = "YOUR_ACHIEVEMENT_ID_MASSMURDERER";
	/// <summary>
	/// The _ach_id_theundying.
	/// </summary>
	public static readonly string _ach_id_theundying = "YOUR_ACHIEVEMENT_ID_THEUNDYING";
	/// <summary>
	/// The _ach_id_w1maskcollector.
	/// </summary>
	public static readonly string _ach_id_w1maskcollector = "YOUR_ACHIEVEMENT_ID_W1MASKCOLLECTOR";
	/// <summary>
	/// The _ach_id_w2maskcollector.
	/// </summary>
	public static readonly string _ach_id_w2maskcollector = "YOUR_ACHIEVEMENT_ID_W2MASKCOLLECTOR";
	/// <summary>
	/// The _ach_id_w3maskcollector.
	/// </summary>
	public static readonly string _ach_id_w3maskcollector = "YOUR_ACHIEVEMENT_ID_W3MASKCOLLECTOR";
	/// <summary>
	/// The _ach_id_w4maskcollector.
	/// </summary>
	public static readonly string _ach_id_w4maskcollector = "YOUR_ACHIEVEMENT_ID_W4MASKCOLLECTOR";


	/// <summary>
	/// Calls to this method are dropped at compile time unless DEBUG_GAMECENTERWRAPPER is defined.
	/// </summary>
	[System.Diagnostics.Conditional ("DEBUG_GAMECENTERWRAPPER")]
	public static void DebugLog(string message) 
	{
		Debug.Log("GameCenterWrapper - " + message);
	}
	
	/// <summary>
	/// Reports the achievement.
	/// </summary>
	/// <param name='achievementId'>
	/// The achievement to report. Use the _ach_id_* fields.
	/// </param>
	/// <param name='percentage'>
	/// Default value is 100. completion percentage to report.
	/// </param>
	public void ReportAchievement(string achievementId, float percentage = 100f) 
	{
		// Only logs; the achievement id and percentage go nowhere.
		DebugLog("ReportAchievement: " + achievementId);
	}
	
	/// <summary>
	/// Reports the high score.
	/// </summary>
	/// <param name='score'>
	/// Score to report.
	/// </param>
	/// <param name='boardId'>
	/// The leader board to report to. Use the _lb_id_* fields.
	/// </param>
	public void ReportHighScore(int score, string boardId)
	{
		// Only logs; no score is sent.
		DebugLog("ReportHighScore boardId: " + boardId + ", score: " + score);
	}
	
		
	/// <summary>
	/// Launches the leader board.
	/// </summary>
	public void LaunchLeaderBoard()
	{
	}
	
	/// <summary>
	/// Launchs the achievement board.
	/// </summary>
	public void LaunchAchievementBoard()
	{
		
		DebugLog("LaunchAchievementBoard");
	}
	
	/// <summary>
	/// Inits the game center wrapper.
	/// </summary>
	public void InitGameCenterWrapper()
	{
		
		DebugLog("InitGame");
	}
	
}
