/*
 * Keeps a table of every level, keyed by level name, and drives loading, ending and saving of
 * levels through coroutines on one persistent object. Instance() creates that object on first use
 * and fills the table with either the full or the LITE set, reading each level's saved status from
 * the prefs store. LoadLevelCoroutine shows a random loading scene, loads scene 4 and adds the
 * level scene on top, then runs OnLevelEnter. LevelComplete and LevelFailed start
 * EndLevelCoroutine, which runs OnLevelExit and either loads the next level directly or goes
 * through NotificationScene. Save data can be written as tab-separated text and merged with cloud
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PreviewLabs;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Prefs keys for the two volume settings; BackupPlayerOptions reads them so ClearAllSavedData
	/// can put them back after wiping the store.
	/// </summary>
	public static readonly string _soundsVolumeKey = "_soundsVolume";
	public static readonly string _musicVolumeKey = "_musicVolume";

	public bool JustBooted 	{
		get { return _justBooted; }
		set { _justBooted = value; }
	}

	/// <summary>
	/// Written only in EndLevelCoroutine's fallback branch, at the same moment JustBooted is
	/// cleared, just before NotificationScene is loaded.
	/// </summary>
	public bool LevelSucces { set; get; }

	/// <summary>
	/// One level per line, and every field, including the last, is followed by this tab, so a saved
	/// line splits into 12 parts.
	/// </summary>
	const char _fieldDelimiter = '\t';
	const char _levelDelimiter = '\n';

	/// <summary>
	/// Chooses the level table in Instance(); nothing in this class changes it, so the full table
	/// is built.
	/// </summary>
	static bool _isLITEVersion = false;

	static LevelManager _instance;

	Level _currentLevel;
	Level _previousLevel;
	float _timeStartLevel;
	bool _justBooted = true;
	/// <summary>
	/// Maps level name to Level. Hashtable enumeration order is unspecified, so every loop over it
	/// visits levels in no fixed game order.
	/// </summary>
	Hashtable _levels = new Hashtable();
	
	public static bool IsLITEVersion()
	{
		return _isLITEVersion;
	}

	/// <summary>
	/// Each level starts locked and LoadLevelStatus then replaces that with any saved status.
	/// Hashtable.Add throws on a name that is already present, so every name may appear once.
	/// </summary>
	void AddLevel(
			string name, 
			string description, 
			int unityId, 
			LevelType levelType, 
			LevelWorld levelWorld, 
			string nextLevelName,
			string previousLevelName)
	{
		_levels.Add(name, new Level(name, description, unityId, levelType,
		                           levelWorld, LevelStatus.locked, nextLevelName,
		                           previousLevelName));
		Level l = GetLevel(name);
		LoadLevelStatus(l);
	}

	public Level GetLevel(string name)
	{
		// The Hashtable indexer yields null for an unknown key, so an unknown name returns null
		// rather than throwing.
		Level l = _levels[name] as Level;
		return l;
	}

	public ArrayList GetGameplayLevels()
	{
		ArrayList al = new ArrayList();
		foreach (Level l in _levels.Values) {
			if (l._levelType == LevelType.gameplay) {
				al.Add(l);
			}
		}
		return al;
	}

	/// <summary>
	/// Story levels are skipped even when tagged with the world: garden2 is world1, so
	/// GetWorldLevels(world1) gives only level1-1, level1-2 and level1-3.
	/// </summary>
	public ArrayList GetWorldLevels(LevelWorld world)
	{
		ArrayList al = new ArrayList();
		foreach (Level l in _levels.Values) {
			if (l._levelWorld == world && l._levelType == LevelType.gameplay) {
				al.Add(l);
			}
		}
		return al;
	}
	
	/// <summary>
	/// The next and previous names form a chain tutorial, garden1, level1-1 through level4-3,
	/// EclipseFinal, Credits, MainMenu. The number is the build scene index later passed to
	/// Application.LoadLevel.
	/// </summary>
	void PopulateLevelsTable()
	{
		AddLevel("tutorial", "Tutorial", 5, LevelType.tutorial, LevelWorld.world0, 
				 "garden1", "");

		AddLevel("garden1", "Once upon a time...", 15, LevelType.story, 
				 LevelWorld.world0, "level1-1", "tutorial");
		AddLevel("level1-1", "Level 1-1", 6, LevelType.gameplay, LevelWorld.world1,
				 "level1-2", "garden1");		
		AddLevel("level1-2", "Level 1-2", 7, LevelType.gameplay, LevelWorld.world1,
				 "level1-3", "level1-1");
		AddLevel("level1-3", "Level 1-3", 8, LevelType.gameplay, LevelWorld.world1, 
				 "garden2", "level1-2");
		AddLevel("garden2", "The Old Elixir", 16, LevelType.story, 
				 LevelWorld.world1, "level2-1", "level1-3");
		AddLevel("level2-1", "Level 2-1", 9, LevelType.gameplay, LevelWorld.world2,
				 "level2-2", "garden2");
		AddLevel("level2-2", "Level 2-2", 10, LevelType.gameplay, LevelWorld.world2,
				 "level2-3", "level2-1");
		AddLevel("level2-3", "Level 2-3", 11, LevelType.gameplay, LevelWorld.world2, 
				 "garden3", "level2-2");
		AddLevel("garden3", "The Ancient Elixir", 17, LevelType.story, 
				 LevelWorld.world2, "level3-1", "level2-3");	
		AddLevel("level3-1", "Level 3-1", 12, LevelType.gameplay, LevelWorld.world3,
				 "level3-2", "garden3");
		AddLevel("level3-2", "Level 3-2", 13, LevelType.gameplay, LevelWorld.world3,
				 "level3-3", "level3-1");
		AddLevel("level3-3", "Level 3-3", 14, LevelType.gameplay, LevelWorld.world3, 
				 "garden4", "level3-2");
		AddLevel("garden4", "Happily ever after?", 18, LevelType.story, 
				 LevelWorld.world3, "level4-1", "level3-3");	
		AddLevel("level4-1", "Level 4-1", 24, LevelType.gameplay, LevelWorld.world4,
				 "level4-2", "garden4");
		AddLevel("level4-2", "Level 4-2", 25, LevelType.gameplay, LevelWorld.world4,
				 "level4-3", "level4-1");
		AddLevel("level4-3", "Level 4-3", 26, LevelType.gameplay, LevelWorld.world4, 
				 "EclipseFinal", "level4-2");	
		AddLevel("EclipseFinal", "Confrontation", 27, LevelType.story, 
				 LevelWorld.world4, "Credits", "level4-3");
		AddLevel("GameOver", "Game Over", 19, LevelType.special, 
				 LevelWorld.other, "", "");
		AddLevel("Credits", "Credits", 20, LevelType.special, 
				 LevelWorld.other, "MainMenu", "");
		
		AddLevel("LoadingNinja", "Loading Ninja...", 21, LevelType.loading, 
		         LevelWorld.other, "", "");
		AddLevel("LoadingGeisha", "Loading Geisha...", 22, LevelType.loading, 
		         LevelWorld.other, "", "");
		AddLevel("LoadingOldDude", "Loading Old Dude...", 23, LevelType.loading, 
		         LevelWorld.other, "", "");
		
		AddLevel("MainMenu", "Main Menu", 3, LevelType.system, LevelWorld.other, "", "");
		AddLevel("GameManager", "Game Manager", 4, LevelType.system, LevelWorld.other, "", "");
	}

	/// <summary>
	/// Here level1-1 leads to BuyNow, which leads to MainMenu, and the scene indices differ from
	/// the full table except MainMenu 3, GameManager 4, tutorial 5 and level1-1 6.
	/// </summary>
	void PopulateLevelsTableLITE()
	{
		AddLevel("tutorial", "Tutorial", 5, LevelType.tutorial, LevelWorld.other, 
				 "garden1", "");
		
		AddLevel("garden1", "Once upon a time...", 7, LevelType.story, 
				 LevelWorld.other, "level1-1", "tutorial");
		AddLevel("level1-1", "Level 1-1", 6, LevelType.gameplay, LevelWorld.world1,
		         "BuyNow", "garden1");		
		AddLevel("GameOver", "Game Over", 8, LevelType.special, 
		         LevelWorld.other, "", "");
		AddLevel("Credits", "Credits", 9, LevelType.special, 
		         LevelWorld.other, "MainMenu", "");
		
		AddLevel("LoadingNinja", "Loading Ninja...", 10, LevelType.loading, 
		         LevelWorld.other, "", "");
		AddLevel("LoadingGeisha", "Loading Geisha...", 11, LevelType.loading, 
		         LevelWorld.other, "", "");
		AddLevel("LoadingOldDude", "Loading Old Dude...", 12, LevelType.loading, 
		         LevelWorld.other, "", "");
		
		AddLevel("MainMenu", "Main Menu", 3, LevelType.system, LevelWorld.other, "", "");
		AddLevel("GameManager", "Game Manager", 4, LevelType.system, LevelWorld.other, "", "");

		AddLevel("BuyNow", "Buy Now!", 13, LevelType.special, LevelWorld.other, "MainMenu", "");
	}
	
	void Start()
	{
		
	}

	void OnApplicationQuit()
	{
		// After this, the next Instance() call builds a new object and a fresh table.
		_instance = null;
	}

	/// <summary>
	/// The object survives scene loads, which the level coroutines need because they start before a
	/// LoadLevel and continue after it; a destroyed object would stop them. The table is built and
	/// the rating tool's events are registered once, on creation.
	/// </summary>
	public static LevelManager Instance()
	{
		if (_instance == null) {
			GameObject go = new GameObject("LevelManagerSingleton");
			_instance = go.AddComponent("LevelManager") as LevelManager;
			DontDestroyOnLoad(_instance);
			if (_isLITEVersion) {
				_instance.PopulateLevelsTableLITE();
			} else {
				_instance.PopulateLevelsTable();
			}

			GoodRatingTool goodRatingTool = ManagerSingleton2<GoodRatingTool>.Instance;
			goodRatingTool.RegisterEtceteraAndroidEvents();
		}
		return _instance;
	}
	
	public float GetLevelStartTime()
	{
		return _timeStartLevel;
	}
	
	private PlayerOptions BackupPlayerOptions()
	{
		return new PlayerOptions(
			PreviewLabs.PlayerPrefs.GetInt(_soundsVolumeKey),
			PreviewLabs.PlayerPrefs.GetInt(_musicVolumeKey),
			PreviewLabs.PlayerPrefs.GetInt(LocalizationManager._languageKey)
		);
	}
	
	private void RestorePlayerOptions(PlayerOptions opts)
	{
		PreviewLabs.PlayerPrefs.SetInt(_soundsVolumeKey, opts._soundsVolume);
		PreviewLabs.PlayerPrefs.SetInt(_musicVolumeKey, opts._musicVolume);
		PreviewLabs.PlayerPrefs.SetInt(LocalizationManager._languageKey, opts._language);
	}
	
	/// <summary>
	/// Wipes the whole prefs store, then writes back the three player options and the rating flag
	/// and flushes. Because every _levelStatus key is gone, the reload loop at the end sets each
	/// level to locked.
	/// </summary>
	public void ClearAllSavedData()
	{
		PlayerOptions oldOptions = BackupPlayerOptions();
		
		// Preserve the rating.
		int userRateTheApp = PreviewLabs.PlayerPrefs.GetInt("_userRateTheApp");
		
		PreviewLabs.PlayerPrefs.DeleteAll();
		
		RestorePlayerOptions(oldOptions);
		PreviewLabs.PlayerPrefs.SetInt("_userRateTheApp", userRateTheApp);
		PreviewLabs.PlayerPrefs.Flush();
		
		foreach (string key in _levels.Keys) {
			LoadLevelStatus(_levels[key] as Level);
		}
	}

	private static IEnumerator WaitUntilObjectDestroyed(GameObject o)
	{
		// A destroyed Unity object compares as false, so this polls once per fixed update until
		// the object is gone.
		while (o) {
			yield return new WaitForFixedUpdate();
		}	
	}

	public Level GetCurrentLevel()
	{
		return _currentLevel;
	}

	public Level GetPreviousLevel()
	{
		return _previousLevel;
	}

	private IEnumerator ShowLoadingScreen(bool bootNotifications)
	{
		// The integer overload of Random.Range excludes the upper bound, so this picks 0, 1 or 2
		// and one of the three cases always runs.
		switch(UnityEngine.Random.Range(0, 3)) {
		case 0:
			Application.LoadLevel(GetLevel("LoadingNinja")._unityId);
			break;

		case 1:
			Application.LoadLevel(GetLevel("LoadingGeisha")._unityId);
			break;
		
		case 2:
			Application.LoadLevel(GetLevel("LoadingOldDude")._unityId);
			break;
		}
		
		while(Application.isLoadingLevel) {
			yield return new WaitForFixedUpdate();
		}
		
		yield return new WaitForSeconds(0.25f);
		// With false, the caller loads the level itself and hides the loading screen; with true,
		// NotificationScene is loaded and the screen is hidden here once it finishes loading.
		if (bootNotifications) {
			Application.LoadLevel("NotificationScene");
			// The menu comes out from under the loading screen, as a level does.
			while(Application.isLoadingLevel) {
				yield return new WaitForFixedUpdate();
			}
			HideLoadingScreen();
		}
	}

	public void HideLoadingScreen()
	{
		// Each loading screen is asked by message name to fade out and destroy itself.
		LoadingScreen[] ls = FindObjectsOfType(typeof(LoadingScreen)) as LoadingScreen[];
		foreach (LoadingScreen l in ls) {
			l.SendMessage("FadeOutAndDestroy");
		}
	}

	private IEnumerator EndLevelCoroutine(bool success)
	{				
		// Recorded before OnLevelExit so the level just played is available as the previous level
		// from here on.
		_previousLevel = _currentLevel;

		yield return StartCoroutine(OnLevelExit(_currentLevel, success));

		if (success) {
			FadeCameraOut();
			yield return new WaitForSeconds(0.5f);
		}
		
		string nextLevelName =  _currentLevel._nextLevelName;
		// An empty next name ends the coroutine without loading anything.
		if (nextLevelName != string.Empty) {
			Level nextLevel = GetLevel(nextLevelName);
			// A completed story level keeps its completed status, since UnlockLevel changes only
			// locked levels. So on a first win of level1-3, garden2 loads directly, but on a
			// replay the else branch is taken.
			if (success && nextLevel._levelType == LevelType.story && 
			    nextLevel._levelStatus == LevelStatus.unlocked) {
				
				yield return StartCoroutine(LoadLevelCoroutine(nextLevelName));
			}
			else if (success && nextLevel._levelType == LevelType.special) {
				
				yield return StartCoroutine(LoadLevelCoroutine(nextLevelName));
			}
			else {
				// Failures and gameplay-to-gameplay steps, for example level1-1 to level1-2, land
				// here and return through NotificationScene.
				JustBooted = false;
				LevelSucces = success;
				yield return StartCoroutine(ShowLoadingScreen(true));
			}
		}
	}
	
	private IEnumerator LoadLevelCoroutine(string levelName)
	{
		// Set before any loading so OnLevelEnter, and later OnLevelExit and LevelComplete, work on
		// this level.
		_currentLevel = GetLevel(levelName);
		ObjectCounterManager.SetCurrentLevel(_currentLevel._levelName);
		int unityId = _currentLevel._unityId;
		JustBooted = false;
		
		if (_currentLevel._levelType == LevelType.gameplay || 
		    _currentLevel._levelType == LevelType.tutorial) {
			
			Debug.Log("Flurry: "+_currentLevel._levelName+"_played");
			FlurryAndroid.logEvent(_currentLevel._levelName+"_played");
		}
		
		LocalizationManager.Instance().LoadLanguagePref();
		
		yield return StartCoroutine(ShowLoadingScreen(false));
						
		// Scene 4 is GameManager in both tables; it replaces the loading scene, and the level is
		// then added on top so both scenes' objects coexist.
		Application.LoadLevel(4);
		while(Application.isLoadingLevel) {
			yield return new WaitForFixedUpdate();
		}
		
		yield return new WaitForSeconds(0.25f);
		Application.LoadLevelAdditive(unityId);
		
		while(Application.isLoadingLevel) {
			yield return new WaitForFixedUpdate();
		}
		
		yield return new WaitForSeconds(0.5f);
		HideLoadingScreen();
		FadeCameraIn();
		
		yield return StartCoroutine(OnLevelEnter(_currentLevel));
	}

	private IEnumerator RunGameScript(string scriptName)
	{
		// The script is added by type name; the caller resumes only once this object has been
		// destroyed.
		GameObject go = new GameObject();
		go.AddComponent(scriptName);
		yield return StartCoroutine(WaitUntilObjectDestroyed(go));
	}

	private IEnumerator OnLevelEnter(Level level)
	{
		// Start time used by OnLevelExit to report how long a level took.
		_timeStartLevel = Time.time;
		switch(level._levelType) {
		case LevelType.story:
			// On story levels the Player-tagged object has its HUD turned off before the intro
			// script runs.
			GameObject ninja = GameObject.FindWithTag("Player");
			ninja.SendMessage("ActivateHUD", false);
			yield return StartCoroutine(RunGameScript("GameplayLevelIntro"));
			break;
			
		case LevelType.tutorial:
		case LevelType.gameplay:
			yield return StartCoroutine(RunGameScript("GameplayLevelIntro"));
			break;

		case LevelType.special:
			break;
		}
		
		yield return new WaitForFixedUpdate();
	}
		
	private IEnumerator OnLevelExit(Level level, bool success)
	{
		switch(level._levelType) {
		case LevelType.tutorial:
		case LevelType.gameplay:

			// Counters are saved and leaderboards updated on both success and failure; time,
			// achievements and the finish script only on success.
			ObjectCounterManager.SaveAll();
			
			if (success) {
				Debug.Log("Flurry: "+level._levelName+"_finished");
				FlurryAndroid.logEvent(level._levelName+"_finished");
				
				float timeEndLevel = Time.time;
				ObjectCounterManager.ReportLevelTime(timeEndLevel - _timeStartLevel);

				AchievementManager.UnlockFinishedAchievements(true);
				
				yield return StartCoroutine(RunGameScript("GameplayLevelFinished"));
			}
			
			ObjectCounterManager.UpdateLeaderboards();
			PreviewLabs.PlayerPrefs.Flush();
			break;
		case LevelType.story:
			Debug.Log(level._levelName);
			
			// Shows the rating tool and holds the exit until IsRating becomes false.
			GoodRatingTool goodRatingTool = ManagerSingleton2<GoodRatingTool>.Instance;
			goodRatingTool.ShowTool();
			while (GoodRatingTool.IsRating)
			{
				yield return new WaitForFixedUpdate();
			}
				
			PreviewLabs.PlayerPrefs.Flush();
			break;
		}
		
		yield return new WaitForFixedUpdate();
	}

	private void StartEndLevelCoroutine(bool success)
	{
		StartCoroutine(EndLevelCoroutine(success));
	}

	private void StartLoadLevelCoroutine(string nextLevelName)
	{
		StartCoroutine(LoadLevelCoroutine(nextLevelName));
	}
	
	private string LevelStatusKey(Level level)
	{
		// For example, level1-2 is stored under "level1-2_levelStatus".
		return level._levelName + "_levelStatus";
	}
	
	private void SaveLevelStatus(Level level)
	{
		PreviewLabs.PlayerPrefs.SetInt(LevelStatusKey(level), (int)level._levelStatus);
	}
	
	private void LoadLevelStatus(Level level)
	{
		// The stored int is cast straight back to LevelStatus; a missing key means locked.
		if (PreviewLabs.PlayerPrefs.HasKey(LevelStatusKey(level))) {
			LevelStatus status =
					(LevelStatus) PreviewLabs.PlayerPrefs.GetInt(LevelStatusKey(level));
			level._levelStatus = status;
		}
		else {
			level._levelStatus = LevelStatus.locked;
		}
	}
		
	public void UnlockLevel(Level level)
	{
		// Only locked moves to unlocked, so a completed level is never downgraded by this.
		if (level._levelStatus == LevelStatus.locked) {
			level._levelStatus = LevelStatus.unlocked;
			SaveLevelStatus(level);
		}
	}

	public void LevelComplete()
	{
		// Status is saved before the next level is unlocked and before the end coroutine starts,
		// so EndLevelCoroutine sees the next level as unlocked.
		_currentLevel._levelStatus = LevelStatus.completed;
		SaveLevelStatus(_currentLevel);

		UnlockLevel(GetLevel(_currentLevel._nextLevelName));
		
		// Runs the coroutine on the persistent singleton, so it keeps running across the scene
		// loads it triggers.
		Instance().StartEndLevelCoroutine(true);
	}

	public void LevelFailed()
	{
		Instance().StartEndLevelCoroutine(false);
	}
	
	
	public void ShowGameOver()
	{
		Debug.Log("Flurry: "+_currentLevel._levelName+"_died");
		FlurryAndroid.logEvent(_currentLevel._levelName+"_died");
			
		Level level = GetLevel("GameOver");	
		// Added on top of the current scene rather than replacing it.
		Application.LoadLevelAdditive(level._unityId);
	}

	public void UnlockEverything()
	{
		foreach (string s in _levels.Keys) {
			UnlockLevel(GetLevel(s));
		}
	}

	public void LoadLevel(string levelName)
	{
		Instance().StartLoadLevelCoroutine(levelName);
	}

	public void StartLoadLevelByUnityID(int unityId)
	{
		StartCoroutine(LoadLevelCoroutine(GetLevelByUnityID(unityId)._levelName));
	}
	
	public void LoadLevelByUnityID(int unityId)
	{
		Instance().StartLoadLevelByUnityID(unityId);
	}

	/// <summary>
	/// Linear scan returning the first level with that scene index, or null; each table gives every
	/// level a distinct index.
	/// </summary>
	public Level GetLevelByUnityID(int unityId)
	{
		foreach (string s in _levels.Keys) {
			Level level = _levels[s] as Level;
			if (level._unityId == unityId) {
				return level;
			}
		}
		
		return null;
	}
	
	void FadeCameraIn()
	{
		GameObject camera = GameObject.FindWithTag("MainCamera");
		if (camera != null) {
			camera.SendMessage("FadeIn");
		}
	}

	void FadeCameraOut()
	{
		GameObject camera = GameObject.FindWithTag("MainCamera");
		if (camera != null) {
			camera.SendMessage("FadeOut");
		}
	}

	/// <summary>
	/// Only tutorial, gameplay and story levels are written. Each line holds 11 values in order:
	/// name, status, blue, green and gold masks, score, time record, coin, kill, used lives and
	/// scarecrow juggle, each followed by a tab, then a newline. The time record is the only float.
	/// </summary>
	public string GenerateSaveDataString()
	{
		string saveDataString = string.Empty;
		
		foreach (DictionaryEntry entry in _levels) {
			Level level = entry.Value as Level;
			
			if (level._levelType == LevelType.tutorial || 
			    level._levelType == LevelType.gameplay || 
			    level._levelType == LevelType.story) {
				
				string levelName = level._levelName;
				saveDataString += levelName; 		saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt(LevelStatusKey(level));
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("bluemask|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("greenmask|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("goldmask|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("score|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetFloat(levelName+"|timerecord");
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("coin|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("kill|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("usedLives|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += PreviewLabs.PlayerPrefs.GetInt("scarecrowJuggle|"+levelName);
													saveDataString += _fieldDelimiter;
				saveDataString += _levelDelimiter;

			}
		}

		Debug.Log("Save Data String:");
		Debug.Log(saveDataString);
		
		return saveDataString;
	}
	
	public void ParseSaveDataString(string data)
	{
		Debug.Log("Data from cloud:");
		Debug.Log(data);
		
		// The trailing newline leaves an empty last element with one field, which the length check
		// turns into the end of the loop.
		string[] lines = data.Split(_levelDelimiter);
		bool overwriteCloudData = false;
		
		foreach (string line in lines) {
			string[] fields = line.Split(_fieldDelimiter);
			// A line with fewer than 11 fields stops the loop at that point, so later lines are
			// not read; a non-numeric field makes Parse throw.
			if (fields.Length < 11)
				break;
			
			string levelName = fields[0];
			
			// The compare call is the left operand, so it always runs; with the flag first, a true
			// flag would skip later calls and their cloud values would not be merged.
			overwriteCloudData = CompareLocalDataToCloud(
				                   levelName+"_levelStatus", int.Parse(fields[1])) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "bluemask|"+levelName, int.Parse(fields[2])) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "greenmask|"+levelName, int.Parse(fields[3])) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "goldmask|"+levelName, int.Parse(fields[4])) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "score|"+levelName, int.Parse(fields[5])) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalTimeToCloud(
				                   levelName+"|timerecord", float.Parse(fields[6]), false) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "coin|"+levelName, int.Parse(fields[7])) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "kill|"+levelName, int.Parse(fields[8])) || 
				                 overwriteCloudData;
			// Fewer used lives is better, so greaterIsBetter is false here. The time record
			// is also lower-is-better.
			overwriteCloudData = CompareLocalDataToCloud(
				                   "usedLives|"+levelName, int.Parse(fields[9]), false) || 
				                 overwriteCloudData;
			overwriteCloudData = CompareLocalDataToCloud(
				                   "scarecrowJuggle|"+levelName, int.Parse(fields[10])) || 
				                 overwriteCloudData;

			// A level name from the cloud that is absent from the table gives null here; its
			// values are kept but there is no level to refresh. A LITE table has only a few
			// levels, for example.
			Level level = GetLevel(levelName);
			if (level != null) LoadLevelStatus(level);
		}
		
		// Set when any local value beat the cloud one; the merged local state is then written back
		// to cloud slot 0.
		if (overwriteCloudData) {
			PlayGameServices.setStateData(GenerateSaveDataString(), 0);
			PlayGameServices.updateCloudDataForKey(0, false);
		}
	}
	
	/// <summary>
	/// Returns true when the local value is better and should be uploaded; otherwise the better
	/// cloud value is copied into the prefs. For example, with greaterIsBetter, local 5 against
	/// cloud 3 returns true, local 2 against cloud 3 stores 3 and returns false, and equal values
	/// return false.
	/// </summary>
	bool CompareLocalDataToCloud(string key, int cloudValue, 
	                             bool greaterIsBetter = true)
	{
		int localValue = PreviewLabs.PlayerPrefs.GetInt(key);
		
		if (localValue == cloudValue) {
			return false;
		}

		if (greaterIsBetter && localValue > cloudValue) {
			return true;
		}
		
		if (!greaterIsBetter && localValue < cloudValue) {
			return true;
		}
		
		// We sure wasn't worse before. In the rare chance that it's actually 
		// worse than cloudValue (ie, if the user had version 1 installed, and 
		// started a new game in the lite version, he might have a lower score 
		// than he used to before) we don't really care, because this situation 
		// is a corner case.
		PreviewLabs.PlayerPrefs.SetInt(key, cloudValue);
		return false;
	}

	/// <summary>
	/// Like the int compare, but a zero on either side is handled first: a cloud 0 with a nonzero
	/// local returns true, and a local 0 takes the cloud value. For example, lower-is-better local
	/// 42.5 against cloud 40.0 stores 40.0 and returns false.
	/// </summary>
	bool CompareLocalTimeToCloud(string key, float cloudValue, 
	                             bool greaterIsBetter = true)
	{
		float localValue = PreviewLabs.PlayerPrefs.GetFloat(key);
		
		if (localValue == cloudValue) {
			return false;
		}
		
		// Timed missions don't store record when in house mission
		if (cloudValue == 0) {
			return true;
		}
		
		// In case the player just installed a fresh copy of the game or
		// changed the game.
		if (localValue == 0) {
			PreviewLabs.PlayerPrefs.SetFloat(key, cloudValue);
			return false;
		}
		
		if (greaterIsBetter && localValue > cloudValue) {
			return true;
		}
		
		if (!greaterIsBetter && localValue < cloudValue) {
			return true;
		}
		
		// We sure wasn't worse before. In the rare chance that it's actually 
		// worse than cloudValue (ie, if the user had version 1 installed, and 
		// started a new game in the lite version, he might have a lower score 
		// than he used to before) we don't really care, because this situation 
		// is a corner case.
		PreviewLabs.PlayerPrefs.SetFloat(key, cloudValue);
		return false;
	}

	/// <summary>
	/// Re-reads every level's status from the prefs store.
	/// </summary>
	public void RefreshLevelData()
	{
		foreach (Level level in _levels.Values) {
			LoadLevelStatus(level);
		}
	}

	/// <summary>
	/// Holds the two volumes and the language across the DeleteAll in ClearAllSavedData.
	/// </summary>
	private class PlayerOptions
	{
		public readonly int _soundsVolume;
		public readonly int _musicVolume;
		public readonly int _language;
		
		public PlayerOptions(int s, int m, int l)
		{
			_soundsVolume = s;
			_musicVolume = m;
			_language = l;
		}
	}
}
