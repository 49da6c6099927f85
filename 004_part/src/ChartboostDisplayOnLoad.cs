/*
 * Shows the "main" ad when loaded, and calls StopInterstitial when disabled.
 */
using UnityEngine;

public class ChartboostDisplayOnLoad : MonoBehaviour 
{
	void Awake()
	{
        ChartBoostConnect.instance.ShowAdIfReady("main");
    }
	
	void Update()
	{
	}

    void OnDisable()
    {
        ChartboostManager.StopInterstitial();
    }
}
