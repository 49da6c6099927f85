/*
 * Keeps one persistent object that opens a Flurry Android session at start, ends it on quit, and
 * ends and reopens it across pause and resume.
 */
using UnityEngine;

public class FlurryConnect : MonoBehaviour
{

    private const string API_KEY = "YOUR_FLURRY_API_KEY";
    private static FlurryConnect instance = null;
	
    void Start()
    {
        // A later copy, such as one from reloading the scene, destroys itself so only the first
        // instance handles sessions.
        if(instance != null)
		{
            Destroy(this.gameObject);
            return;
        }
		
		instance = this;
		DontDestroyOnLoad(this.gameObject);
        Debug.Log("Flurry: trying to start...");

        FlurryAndroid.onStartSession(API_KEY, false, false);
        FlurryAndroid.setLogEnabled(true);
        Debug.LogWarning("Flurry: started!");
    }

    void OnApplicationQuit()
    {
        FlurryAndroid.onEndSession();
        Debug.LogWarning("Flurry: ended!");
    }

    void OnApplicationPause(bool paused)
    {
        // Resuming reuses Start's key and flags.
        if (paused)
        {
            FlurryAndroid.onEndSession();
            Debug.LogWarning("Flurry: application pausing, ended session");
        }
        else
        {
            FlurryAndroid.onStartSession(API_KEY, false, false);
            Debug.LogWarning("Flurry: application resuming, started new session");
        }
    }
}
