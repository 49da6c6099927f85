using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class FrameCounter3DText :  MonoBehaviour
{
	private TextMesh TM;

	public virtual void  Start ()
	{
		TM = (TextMesh) GetComponent("TextMesh"); //Get the attached textmesh
		StartCoroutine(Updater());
	}

	public virtual IEnumerator  Updater ()
	{
		while (true)
		{
			// Reads only the last frame's duration, e.g. deltaTime 0.02 shows 50, not an average.
			TM.text = Mathf.Round(1.0f / Time.deltaTime).ToString(); //Round the framerate, convert to string, assign to mesh text
			// Refreshes twice a second rather than every frame.
			yield return new WaitForSeconds(0.5f); //Delay a bit so the framerate can stabilize
		}
    }

	public virtual void  Main ()
	{
	}

}
