// Stand-in for ChartBoostConnect, the Chartboost ad plug-in's wrapper. No ad network here: each request is
// logged through Debug.Log and nothing is shown.
using UnityEngine;

public class ChartBoostConnect
{
	public static ChartBoostConnect instance = new ChartBoostConnect();

	public void ShowAdIfReady(string location)
	{
		Debug.Log("ChartBoostConnect.ShowAdIfReady(" + location + ")");
	}

	public void ShowMoreGames()
	{
		Debug.Log("ChartBoostConnect.ShowMoreGames()");
	}
}
