/*
 * Level intro: shows the level description, snaps the camera to the start point and spawns the
 * ninja, then after 2 seconds hands the camera to the ninja, enables control and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class GameplayLevelIntro : MonoBehaviour 
{
	void Start ()
	{
		StartCoroutine(RunScript());
	}
	
	private IEnumerator RunScript()
	{ 
		GameObject spawnPoint = GameObject.Find("StartPoint");
		GameObject ninja = GameObject.FindWithTag("Player");
		GameObject gameCamera = GameObject.FindWithTag("MainCamera");
		
		Marquee.ShowMessage(LevelManager.Instance().GetCurrentLevel()._description);
		ninja.SendMessage("StartLevel", LevelManager.Instance().GetCurrentLevel()._levelName);
		
		gameCamera.SendMessage("SetTarget", spawnPoint);
		gameCamera.SendMessage("SnapToTarget");
		// The ninja spawns 20 units above the start and drops in; the reset just after means later
		// respawns use the start point itself.
		ninja.SendMessage("SetSpawnPoint", spawnPoint.transform.position + new Vector3(0,20,0));
		ninja.SendMessage("Spawn");
		ninja.SendMessage("SetSpawnPoint", spawnPoint.transform.position);
		
		yield return new WaitForSeconds(2);
		
		gameCamera.SendMessage("SetTarget", ninja);
		ninja.SendMessage("Enable", true);
		
		Destroy(gameObject);
	}
}
