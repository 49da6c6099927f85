// Stand-in for PlayGameServices, the Google Play Game Services plug-in (Prime31): sign-in, achievement and
// leaderboard screens, and cloud save. No server here: signing in always succeeds, the screens are logged,
// and the cloud keeps each key's data in the file cloud_<key>.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class PlayGameServices
{
	const string _playerId = "local-player";

	static bool _isSignedIn = false;
	static Dictionary<int, string> _stagedData = new Dictionary<int, string>();

	public static bool isSignedIn()
	{
		return _isSignedIn;
	}

	public static void authenticate()
	{
		_isSignedIn = true;
		Debug.Log("PlayGameServices.authenticate(): signed in as " + _playerId);
		GPGManager.RaiseAuthenticationSucceeded(_playerId);
	}

	public static void signOut()
	{
		_isSignedIn = false;
		Debug.Log("PlayGameServices.signOut()");
		GPGManager.RaiseUserSignedOut();
	}

	public static void showAchievements()
	{
		Debug.Log("PlayGameServices.showAchievements()");
	}

	public static void showLeaderboards()
	{
		Debug.Log("PlayGameServices.showLeaderboards()");
	}

	/// <summary>
	/// Stages the data of a key; updateCloudDataForKey sends it to the cloud.
	/// </summary>
	public static void setStateData(string data, int key)
	{
		_stagedData[key] = data;
	}

	/// <summary>
	/// Writes the staged data of the key to the cloud. Nothing is written while signed out or with nothing
	/// staged. The second argument (how the real service settles a conflict) changes nothing here.
	/// </summary>
	public static void updateCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		string data;
		if (!_isSignedIn || !_stagedData.TryGetValue(key, out data)) {
			Debug.Log("PlayGameServices.updateCloudDataForKey(" + key + "): nothing sent");
			return;
		}
		string path = CloudFilePath(key);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, data, new UTF8Encoding(false));
		Debug.Log("PlayGameServices.updateCloudDataForKey(" + key + "): saved to the cloud");
	}

	/// <summary>
	/// What the cloud holds for the key, or null when it holds nothing.
	/// </summary>
	public static string stateDataForKey(int key)
	{
		string path = CloudFilePath(key);
		if (!File.Exists(path))
			return null;
		return File.ReadAllText(path, Encoding.UTF8);
	}

	/// <summary>
	/// Signs out without raising events and drops the staged data; the cloud files stay.
	/// </summary>
	internal static void ResetEngineState()
	{
		_isSignedIn = false;
		_stagedData.Clear();
	}

	static string CloudFilePath(int key)
	{
		return Path.Combine(Application.persistentDataPath, "cloud_" + key + ".txt");
	}
}
