/*
 * Tags its object WorldRoot and, on Start, has LevelManager load the current scene by index when
 * no GameManager object exists.
 */
using UnityEngine;

public class WorldRoot : MonoBehaviour {

	void Awake()
	{
		gameObject.tag = "WorldRoot";
	}
	
	// Use this for initialization
	void Start () {
		EnsureEverythingLoaded();
	}
	
	void EnsureEverythingLoaded()
	{
		
		if(!GameObject.Find("GameManager"))
		{
			LevelManager.Instance().LoadLevelByUnityID(Application.loadedLevel);
		}
	}
}
