using System;
using UnityEngine;

/// <summary>
/// Saves the progress to Google Play's cloud and loads it back, under cloud key 0.
/// </summary>
public static class GPGCloudConnect
{
	const int _cloudKey = 0;

	/// <summary>
	/// Uploads LevelManager's save string. Canceled when not signed in.
	/// </summary>
	public static void ForceSaveToCloud(Action onSucceeded, Action onCanceled)
	{
		if (!PlayGameServices.isSignedIn()) {
			Debug.Log("GPGCloudConnect: not signed in, save canceled");
			if (onCanceled != null)
				onCanceled();
			return;
		}

		PlayGameServices.setStateData(LevelManager.Instance().GenerateSaveDataString(), _cloudKey);
		PlayGameServices.updateCloudDataForKey(_cloudKey, false);
		if (onSucceeded != null)
			onSucceeded();
	}

	/// <summary>
	/// Merges the cloud's save string into the local progress and keeps the result. Canceled when not
	/// signed in or when the cloud holds nothing.
	/// </summary>
	public static void LoadDataFromCloud(Action onCanceled)
	{
		string data = null;
		if (PlayGameServices.isSignedIn()) {
			data = PlayGameServices.stateDataForKey(_cloudKey);
		}

		if (string.IsNullOrEmpty(data)) {
			Debug.Log("GPGCloudConnect: nothing to load, load canceled");
			if (onCanceled != null)
				onCanceled();
			return;
		}

		LevelManager.Instance().ParseSaveDataString(data);
		PreviewLabs.PlayerPrefs.Flush();
	}
}
