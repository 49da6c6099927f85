/*
 * Shows the rate-the-app prompt through the EtceteraAndroid plugin and stores the answer in
 * PreviewLabs.PlayerPrefs. ShowTool skips the prompt once the stored flag is 1; otherwise it picks
 * French or English texts and opens the review dialog. Once registered, the plugin's three events
 * route into GoodRatingToolCallback, which stores the flag and clears IsRating.
 */
using System;
using UnityEngine;


public class GoodRatingTool : ManagerSingleton2<GoodRatingTool>
{
	private const string APP_ID = "YOUR_APP_ID";
	
	private const string userRateTheApp = "_userRateTheApp";

	private static string URL = String.Format ("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8", APP_ID);
	
	/// <summary>
	/// True from ShowTool until the callback runs; when the prompt is skipped it is set back to
	/// false within the same call.
	/// </summary>
	public static bool IsRating = false;
	
	/// <summary>
	/// Only logs its arguments.
	/// </summary>
	public static void GoodRatingTool_API_Show (string url, string title, string msg, string no, string yes, string never)
	{
		Debug.Log ("Show Good rating tool \n" + url + " , \n" + title + " , \n" + msg + " , \n" + no + " , \n" + yes + " , \n" + never);
	}

	/// <summary>
	/// Register and Unregister must be paired; each += without a matching -= leaves this instance
	/// subscribed to the static events.
	/// </summary>
	public void RegisterEtceteraAndroidEvents ()
	{
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;
	}

	public void UnregisterEtceteraAndroidEvents ()
	{
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
	}
	
	public void askForReviewWillOpenMarketEvent ()
	{
		GoodRatingToolCallback ("true");
	}

	public void askForReviewRemindMeLaterEvent ()
	{
		GoodRatingToolCallback ("false");
	}

	public void askForReviewDontAskAgainEvent ()
	{
		GoodRatingToolCallback ("never");
	}

	public void GoodRatingToolCallback (string response)
	{
		Debug.Log ("GoodRatingToolCallback" + response);
		// Both "true" (market opened) and "never" set the flag, so the prompt does not show again.
		// "false" (remind later) leaves it unset.
		if (response != "false") {
			PreviewLabs.PlayerPrefs.SetInt (userRateTheApp, 1);
		} 
		
		IsRating = false;
	}
	
	public void ShowTool ()
	{
		IsRating = true;
		// The key defaults to 0, so when nothing has been stored the prompt is shown.
		int rate = PreviewLabs.PlayerPrefs.GetInt (userRateTheApp, 0);

		if (rate == 1) {
			IsRating = false;
		} else {
			Debug.Log ("GoodRatingTool ShowTool()");
			
			GoodRatingConst ratingC;
			if (LocalizationManager.Instance ().GetCurrentLanguage () == "french") {
				ratingC = new GoodRatingConstFR ();
			} else {
				ratingC = new GoodRatingConstEN ();
			}

			EtceteraAndroid.askForReview (
								0, //Not useful
								0, //Not useful
								0, //Not useful
								ratingC.TITLE (),
								ratingC.MSG (),
								false                                //Not useful
             );

		}
	}
}
