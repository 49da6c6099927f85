/*
 * Static ad entry points. The show, cache and stop methods have no body, so calls to them do
 * nothing.
 */
using UnityEngine;
using System.Diagnostics;

public class ChartboostManager : MonoBehaviour
{
    /// <summary>
    /// The Conditional attribute removes calls to this method unless DEBUG_CHARTBOOST is defined.
    /// </summary>
    [Conditional("DEBUG_CHARTBOOST")]
    static public void DebugLog(string message)
    {
        UnityEngine.Debug.Log("ChartboostManager - " + message);
    }

	static public void ShowInterstitial( bool asSoonAsPossible = false, string adName = null )
	{
	}

	static public void CacheInterstitial()
	{
	}

    static public void StopInterstitial()
    {
    }
}
