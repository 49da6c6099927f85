// Stand-in for EtceteraAndroidManager, the event hub of the Etcetera plug-in for Android (Prime31).
// EtceteraAndroid.askForReview raises one of these events with the answer of the rating dialog.
using System;

public static class EtceteraAndroidManager
{
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewDontAskAgainEvent;

	internal static void RaiseAskForReviewWillOpenMarket()
	{
		if (askForReviewWillOpenMarketEvent != null)
			askForReviewWillOpenMarketEvent();
	}

	internal static void RaiseAskForReviewRemindMeLater()
	{
		if (askForReviewRemindMeLaterEvent != null)
			askForReviewRemindMeLaterEvent();
	}

	internal static void RaiseAskForReviewDontAskAgain()
	{
		if (askForReviewDontAskAgainEvent != null)
			askForReviewDontAskAgainEvent();
	}
}
