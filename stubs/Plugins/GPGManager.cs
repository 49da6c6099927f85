// Stand-in for GPGManager, the event hub of the Google Play Game Services plug-in (Prime31). PlayGameServices
// raises these events when the stand-in signs in or out.
using System;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action userSignedOutEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent(playerId);
	}

	internal static void RaiseUserSignedOut()
	{
		if (userSignedOutEvent != null)
			userSignedOutEvent();
	}
}
