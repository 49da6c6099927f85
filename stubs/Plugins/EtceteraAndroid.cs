// Stand-in for EtceteraAndroid, the Etcetera plug-in for Android (Prime31): here only its native "rate this
// app" dialog. No dialog is shown: the title and message are logged, and the answer is the setting
// ReviewAnswer (remind me later unless the host sets another).
using UnityEngine;

public static class EtceteraAndroid
{
	public enum Answer
	{
		RateNow,
		RemindMeLater,
		DontAskAgain
	}

	/// <summary>
	/// The answer the dialog's user gives.
	/// </summary>
	public static Answer ReviewAnswer = Answer.RemindMeLater;

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts,
	                                string title, string message, bool isAmazonAppStore)
	{
		Debug.Log("EtceteraAndroid.askForReview: " + title + " / " + message + " -> " + ReviewAnswer);
		switch (ReviewAnswer) {
		case Answer.RateNow:
			EtceteraAndroidManager.RaiseAskForReviewWillOpenMarket();
			break;
		case Answer.RemindMeLater:
			EtceteraAndroidManager.RaiseAskForReviewRemindMeLater();
			break;
		case Answer.DontAskAgain:
			EtceteraAndroidManager.RaiseAskForReviewDontAskAgain();
			break;
		}
	}

	internal static void ResetEngineState()
	{
		ReviewAnswer = Answer.RemindMeLater;
	}
}
