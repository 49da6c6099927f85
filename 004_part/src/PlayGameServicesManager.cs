using UnityEngine;

/// <summary>
/// Keeps the Google Play sign-in state for the menus, in step with GPGManager's events. Kept across
/// scene loads.
/// </summary>
public class PlayGameServicesManager : ManagerSingleton<PlayGameServicesManager>
{
	public bool IsSignedIn { get; set; }

	protected override void Awake()
	{
		base.Awake();
		IsSignedIn = PlayGameServices.isSignedIn();
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
	}

	protected override void InitOnInstantiate()
	{
		base.InitOnInstantiate();
		DontDestroyOnLoad(this.gameObject);
	}

	void OnDestroy()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
	}

	void authenticationSucceededEvent(string playerId)
	{
		IsSignedIn = true;
	}

	void userSignedOutEvent()
	{
		IsSignedIn = false;
	}
}
