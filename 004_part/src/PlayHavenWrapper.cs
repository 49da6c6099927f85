using UnityEngine;

/// <summary>
/// Ad wrapper singleton for PlayHaven content requests.
/// 
/// No ad is shown; a request is only logged.
/// </summary>
public class PlayHavenWrapper : ManagerSingleton<PlayHavenWrapper>
{
	public void OpenRequest()
	{
		Debug.Log("PlayHavenWrapper: OpenRequest, no ad is shown");
	}
}
