/*
 * Polled interval timer on real time, so Time.timeScale does not affect it: UpdateTimer returns
 * true once timeDelay seconds have passed since Reset, then restarts the interval.
 */
using UnityEngine;


[System.Serializable]
public class CustomTimer 
{
	public float timeDelay;
	
	float mTime;
	public float minimalRefreshTime = 0.001f;
	
	public CustomTimer(float timerDelay)
	{
		this.timeDelay = timerDelay;
	}
	
	public void Reset()
	{
		mTime = Time.realtimeSinceStartup;
	}
	
	public bool UpdateTimer()
	{
		float currentTime = Time.realtimeSinceStartup;
		float elapsed = currentTime - mTime;
		
		if(elapsed < minimalRefreshTime)
		{
			return false;
		}
		
		// Example: delay 2, reset at 10 s; a poll at 11.5 returns false, and one at 12.1 returns
		// true and restarts from 12.1.
		if(elapsed >= timeDelay)
		{
			Reset ();
			return true;
		}
		else
		{
			return false;
		}
		
		
	}
}
