using System.Collections;

/// <summary>
/// Reports the achievements that the saved progress shows once a level is finished: the tutorial
/// completed, and all three masks in every gameplay level of a world.
/// </summary>
public static class AchievementManager
{
	public static void UnlockFinishedAchievements(bool levelSucceeded)
	{
		// A failed level finishes nothing.
		if (!levelSucceeded)
			return;

		LevelManager levelManager = LevelManager.Instance();
		GameCenterWrapper gameCenter = GameCenterWrapper.Instance;

		Level tutorial = levelManager.GetLevel("tutorial");
		if (tutorial != null && tutorial._levelStatus == LevelStatus.completed) {
			gameCenter.ReportAchievement(GameCenterWrapper._ach_id_intensivetraining);
		}

		if (HasAllMasks(levelManager, LevelWorld.world1))
			gameCenter.ReportAchievement(GameCenterWrapper._ach_id_w1maskcollector);
		if (HasAllMasks(levelManager, LevelWorld.world2))
			gameCenter.ReportAchievement(GameCenterWrapper._ach_id_w2maskcollector);
		if (HasAllMasks(levelManager, LevelWorld.world3))
			gameCenter.ReportAchievement(GameCenterWrapper._ach_id_w3maskcollector);
		if (HasAllMasks(levelManager, LevelWorld.world4))
			gameCenter.ReportAchievement(GameCenterWrapper._ach_id_w4maskcollector);
	}

	static bool HasAllMasks(LevelManager levelManager, LevelWorld world)
	{
		ArrayList levels = levelManager.GetWorldLevels(world);
		if (levels.Count == 0)
			return false;

		foreach (Level level in levels) {
			if (ObjectCounterManager.GetRecord(CountedObjectType.maskblue, level._levelName) < 1 ||
			    ObjectCounterManager.GetRecord(CountedObjectType.maskgreen, level._levelName) < 1 ||
			    ObjectCounterManager.GetRecord(CountedObjectType.maskgold, level._levelName) < 1) {
				return false;
			}
		}
		return true;
	}
}
