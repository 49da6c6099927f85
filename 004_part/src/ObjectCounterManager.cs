using System;
using System.Collections;

/// <summary>
/// Counts what the player collects in the current level and keeps each level's records in
/// PreviewLabs.PlayerPrefs, under the keys LevelManager's save string reads ("coin|level1-1",
/// "level1-1|timerecord", ...). A record only changes for a better value: higher, except used lives
/// and time, where lower is better; a time of 0 means no record yet.
/// </summary>
public static class ObjectCounterManager
{
	static string _currentLevelName = string.Empty;
	static int[] _counters = new int[(int)CountedObjectType.count];

	/// <summary>
	/// Selects the level whose records GetRecord reads and whose counters start again at zero.
	/// </summary>
	public static void SetCurrentLevel(string levelName)
	{
		_currentLevelName = levelName;
		for (int i = 0; i < _counters.Length; i++) {
			_counters[i] = 0;
		}
	}

	/// <summary>
	/// Adds to the current level's counter of that type.
	/// </summary>
	public static void Add(CountedObjectType type, int amount)
	{
		_counters[(int)type] += amount;
	}

	public static int GetRecord(CountedObjectType type)
	{
		return GetRecord(type, _currentLevelName);
	}

	public static int GetRecord(CountedObjectType type, string levelName)
	{
		return PreviewLabs.PlayerPrefs.GetInt(RecordKey(type, levelName));
	}

	/// <summary>
	/// Seconds; 0 when the level has no time yet.
	/// </summary>
	public static float GetRecordTime()
	{
		return GetRecordTime(_currentLevelName);
	}

	public static float GetRecordTime(string levelName)
	{
		return PreviewLabs.PlayerPrefs.GetFloat(TimeRecordKey(levelName));
	}

	public static void ReportLevelTime(float seconds)
	{
		string key = TimeRecordKey(_currentLevelName);
		float record = PreviewLabs.PlayerPrefs.GetFloat(key);
		if (record == 0 || seconds < record) {
			PreviewLabs.PlayerPrefs.SetFloat(key, seconds);
		}
	}

	/// <summary>
	/// Keeps each counter of the current level that beats its record, and flushes.
	/// </summary>
	public static void SaveAll()
	{
		for (int i = 0; i < (int)CountedObjectType.count; i++) {
			CountedObjectType type = (CountedObjectType)i;
			string key = RecordKey(type, _currentLevelName);
			int record = PreviewLabs.PlayerPrefs.GetInt(key);
			int value = _counters[i];
			bool better;
			if (type == CountedObjectType.usedLives) {
				better = !PreviewLabs.PlayerPrefs.HasKey(key) || value < record;
			} else {
				better = value > record;
			}
			if (better) {
				PreviewLabs.PlayerPrefs.SetInt(key, value);
			}
		}
		PreviewLabs.PlayerPrefs.Flush();
	}

	/// <summary>
	/// Reports the totals of score, coins and kills over the gameplay levels, and each world's total time
	/// (in hundredths of a second) once every gameplay level of that world has a time.
	/// </summary>
	public static void UpdateLeaderboards()
	{
		LevelManager levelManager = LevelManager.Instance();
		GameCenterWrapper gameCenter = GameCenterWrapper.Instance;

		int score = 0;
		int coins = 0;
		int kills = 0;
		foreach (Level level in levelManager.GetGameplayLevels()) {
			score += GetRecord(CountedObjectType.score, level._levelName);
			coins += GetRecord(CountedObjectType.coin, level._levelName);
			kills += GetRecord(CountedObjectType.kill, level._levelName);
		}
		gameCenter.ReportHighScore(score, GameCenterWrapper._lb_id_highscore);
		gameCenter.ReportHighScore(coins, GameCenterWrapper._lb_id_coincollector);
		gameCenter.ReportHighScore(kills, GameCenterWrapper._lb_id_killcount);

		ReportWorldTime(levelManager, LevelWorld.world1, GameCenterWrapper._lb_id_completiontimeworld1);
		ReportWorldTime(levelManager, LevelWorld.world2, GameCenterWrapper._lb_id_completiontimeworld2);
		ReportWorldTime(levelManager, LevelWorld.world3, GameCenterWrapper._lb_id_completiontimeworld3);
		ReportWorldTime(levelManager, LevelWorld.world4, GameCenterWrapper._lb_id_completiontimeworld4);
	}

	static void ReportWorldTime(LevelManager levelManager, LevelWorld world, string boardId)
	{
		ArrayList levels = levelManager.GetWorldLevels(world);
		if (levels.Count == 0)
			return;

		float total = 0;
		foreach (Level level in levels) {
			float time = GetRecordTime(level._levelName);
			if (time == 0)
				return;
			total += time;
		}
		GameCenterWrapper.Instance.ReportHighScore((int)Math.Round(total * 100f), boardId);
	}

	static string RecordKey(CountedObjectType type, string levelName)
	{
		return RecordName(type) + "|" + levelName;
	}

	static string TimeRecordKey(string levelName)
	{
		return levelName + "|timerecord";
	}

	static string RecordName(CountedObjectType type)
	{
		switch (type) {
		case CountedObjectType.maskblue:	return "bluemask";
		case CountedObjectType.maskgreen:	return "greenmask";
		case CountedObjectType.maskgold:	return "goldmask";
		}
		return type.ToString();
	}
}
