using System.Collections;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public AudioClip SFX_Spawn;
	public string caption="Checkpoint";
	private float timeSet;
	private float oldTimeScale;

	public new void  Awake ()
	{
		oldTimeScale = Time.timeScale;
	}

	// Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
	public void Update ()
	{
		oldTimeScale = Time.timeScale;
	}

	/// <summary>
	/// Fires for any collider but only the player sets the checkpoint, at most once every 4
	/// seconds.
	/// </summary>
	public IEnumerator OnTriggerEnter (Collider other)
	{
		float previousTimeScale = oldTimeScale;
		oldTimeScale = Time.timeScale;
		// Skips the touch when the time scale changed since the last frame, so pausing or
		// resuming does not set the checkpoint.
		if (Time.timeScale != previousTimeScale)
			yield break;
		if (Time.time - timeSet > 4) {
			if (other.gameObject.tag == "Player") {
				timeSet=Time.time;
				other.gameObject.SendMessage ("SetSpawnPoint", transform.position, SendMessageOptions.DontRequireReceiver);
				if (SFX_Spawn) SoundManager.Instance().PlayOneShot (SFX_Spawn, 2);
				if (caption!=string.Empty)GameObject.Find("Message").SendMessage("StartShowMessage",caption);
				Transform gong=transform.Find("Gong");
			if(gong){
					Vector3 p=gong.transform.position;
					Vector3 s=gong.transform.localScale;
					// Shakes the gong on alternate steps and shrinks it from 1.2 back to full size
					// over 60 steps of 0.05 seconds, about 3 seconds.
					for(int i=0;i<60;i++){
						gong.transform.position=p+new Vector3(i%2*Mathf.Lerp(.2f,0,i/60f),0,0);
						gong.transform.localScale=Mathf.Lerp(1.2f,1f,i/60f)*s;
						gong.transform.localScale=new Vector3(gong.transform.localScale.x,gong.transform.localScale.y,1);
						yield return new WaitForSeconds(.05f);
						
					}
					// Restores the saved position and scale, with depth scale kept at 1.
					gong.transform.position=p;
					gong.transform.localScale=s;
					gong.transform.localScale=new Vector3(gong.transform.localScale.x,gong.transform.localScale.y,1);
				}
			}
		}
	}
}
