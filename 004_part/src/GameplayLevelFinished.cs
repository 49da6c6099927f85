/*
 * Level-complete sequence: freezes the player, shows a marquee and zooms the camera to
 * orthographic size 4, sends EndLevel after 1.2 s, then destroys its own object 3 s later.
 */
using System.Collections;
using UnityEngine;

public class GameplayLevelFinished : MonoBehaviour 
{
	void Start () 
	{
		StartCoroutine(RunScript());
	}
	
	private IEnumerator RunScript()
	{ 
		GameObject ninja = GameObject.FindWithTag("Player");
		GameObject gameCamera = GameObject.FindWithTag("MainCamera");

		ninja.SendMessage("Enable", false);
		Marquee.ShowMessage("Level Complete!");
		gameCamera.SendMessage("SetTargetOrtograhicSize", 4.0f);
		yield return new WaitForSeconds(1.2f);
		
		ninja.SendMessage("EndLevel");
		yield return new WaitForSeconds(3.0f);

		Destroy(gameObject);
	}
}
