/*
 * Hurt gives a ninja object an effect, a random sound and a RecoilInSurprise message.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Trap : MonoBehaviour
{
	public Transform FX_Hurt;
	public AudioClip[] SFX_Hurt;

	public virtual void Hurt( GameObject ninja ) 
	{
		if (ninja) 
		{
			Instantiate( FX_Hurt, ninja.transform.position + new Vector3(0,0,-2), Quaternion.identity );
			// Integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
			SoundManager.Instance().PlaySound( transform.position, SFX_Hurt[ UnityEngine.Random.Range(0,SFX_Hurt.Length) ], 1 );
			ninja.SendMessage("RecoilInSurprise");
		}
	}

	public virtual void Main() {}
}
