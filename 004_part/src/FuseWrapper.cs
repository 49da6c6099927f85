/*
 * Ad singleton that displays nothing: ShowAd raises ResumeEvent at once on every call, and the
 * static alreadyShown flag only records that a call has happened.
 */
using UnityEngine;

/// <summary>
/// Ad wrapper singleton.
/// 
/// No ad is shown; the resume event is raised right away.
/// </summary>
public class FuseWrapper : ManagerSingleton<FuseWrapper>
{
    public static bool alreadyShown = false;
	
	public static event System.Action ResumeEvent;
	
	private static void DebugLog(string message)
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DebugLog("Awake");
	}
	
	public void ShowAd(bool showOnlyFirst = true)
	{
        if (showOnlyFirst && alreadyShown) {
            OnFuseResume();
			return;
        }

        alreadyShown = true;
		
		DebugLog("ShowAd");
		
		OnFuseResume();
	}
	
	private void OnFuseResume()
	{
		DebugLog("OnFuseResume called");
		
		if (ResumeEvent != null)
		{
			ResumeEvent();
		}
	}

	protected override void InitOnInstantiate()
	{
		base.InitOnInstantiate();
		
		DebugLog("Init");
		// Keeps the singleton object alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}
}
