using UnityEngine;

/// <summary>
/// Init game center.
/// 
/// Assuming we are on the mainMenu, calls gameCenterWrapper Init method.
/// </summary>
public class InitGameCenter : MonoBehaviour {
	
	// Called when we are on MainMenuScene
	private void Awake ()
	{
		// Accessing Instance may create the singleton if none exists yet.
		ManagerSingleton<GameCenterWrapper>.Instance.InitGameCenterWrapper();
	}
}
