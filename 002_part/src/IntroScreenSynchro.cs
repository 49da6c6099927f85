/*
 * Drives the title page animation from the music's playback clock. Start finds both by object name
 * and starts a coroutine that freezes every animation state, then each frame sets their time from
 * the audio position until the music stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class IntroScreenSynchro : MonoBehaviour
{
	private AudioSource theAudioSource;
	private Animation theAnimation;

	public virtual void Start() 
	{
		theAudioSource = GameObject.Find("Music").audio;
		theAnimation = GameObject.Find("TitlePage").animation;
		StartCoroutine_Auto( PlayAnimationInSync() );
	}

	public virtual IEnumerator PlayAnimationInSync() 
	{
		theAnimation.Play();
		
		IEnumerator stateEnumerator = theAnimation.GetEnumerator();
		while ( stateEnumerator.MoveNext() ) 
		{
			AnimationState state = (AnimationState)stateEnumerator.Current;
			state.speed = 0;
			state.time = 0;
		}

		// Scales the volume by the stored setting in thirds: with volume 1, a stored 3 gives full
		// volume and 0 gives silence.
		theAudioSource.volume = ( theAudioSource.volume * PreviewLabs.PlayerPrefs.GetInt("_musicVolume") ) / 3;
		theAudioSource.Play();
		while ( theAudioSource.isPlaying ) 
		{
			IEnumerator syncEnumerator = theAnimation.GetEnumerator();
			while ( syncEnumerator.MoveNext() ) 
			{
				AnimationState syncState = (AnimationState)syncEnumerator.Current;
				syncState.speed = 0;
				syncState.time = theAudioSource.time + Time.deltaTime;
			}
			yield return null;
		}
	}

	public virtual void Main() {}
}
