/*
 * Plays sound effects and level music through one shared component, scaling volumes by menu
 * options loaded from saved settings. Awake registers the first instance, finds the child
 * SoundPlayer and MusicPlayer sources and loads the settings. The music methods use those static
 * sources, so they need Awake to have run first. All volume state is static and shared by every
 * instance.
 */
using System;
using PreviewLabs;
using UnityEngine;

[Serializable]
public class SoundManager : MonoBehaviour
{
	[NonSerialized] static float musicModifier = 1.0f;
	public AudioClip BasicMusic;
	public AudioClip ShadowMusic;
	[NonSerialized] static AudioSource soundPlayer;
	[NonSerialized] static AudioSource musicPlayer;
	[NonSerialized] static float musicMenuOption = 1.0f;
	[NonSerialized] static float soundMenuOption = 1.0f;
	[NonSerialized] static SoundManager _instance;

	public static SoundManager Instance()
	{
		if (_instance == null)
		{
			var obj = new GameObject("SoundManagerSingleton");
			_instance = (SoundManager)obj.AddComponent(typeof(SoundManager));
			UnityEngine.Object.DontDestroyOnLoad(_instance);
		}

		return _instance;
	}

	public virtual void OnApplicationQuit()
	{
		_instance = null;
	}

	public virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			gameObject.name = "SoundManagerSingleton";
		}

		// Both children must exist under this object for the music methods to work.
		soundPlayer = transform.Find("SoundPlayer").audio;
		musicPlayer = transform.Find("MusicPlayer").audio;

		LoadVolumeSettings();
	}

	public virtual void LoadVolumeSettings()
	{
		var soundKey = "_soundsVolume";
		var musicKey = "_musicVolume";

		if (PreviewLabs.PlayerPrefs.HasKey(soundKey))
			SetSoundMenuOption(PreviewLabs.PlayerPrefs.GetInt(soundKey) / 3.0f);
		if (PreviewLabs.PlayerPrefs.HasKey(musicKey))
			SetMusicMenuOption(PreviewLabs.PlayerPrefs.GetInt(musicKey) / 3.0f);
	}

	public virtual void PlaySound(Vector3 pos, AudioClip SFX, float vol)
	{
		// A missing clip or a zero option skips playback instead of playing silently.
		if (SFX && soundMenuOption > 0)
		{
			AudioSource.PlayClipAtPoint(SFX, pos, vol * soundMenuOption);
		}
	}

	public virtual void PlayOneShot(AudioClip SFX, float vol = 1f)
	{
		if (SFX && soundMenuOption > 0)
		{
			AudioSource.PlayClipAtPoint(SFX, GameObject.FindWithTag("Player").transform.position, vol * soundMenuOption);
		}
	}

	public virtual void SimplePlaySound(AudioClip SFX)
	{
		// Uses this object's position unless the main camera has an AudioListener, in which case
		// the sound plays at the camera.
		var p = transform.position;
		var go = GameObject.FindWithTag("MainCamera");
		AudioListener listener = null;
		if (go != null)
		{
			listener = (AudioListener)go.GetComponent("AudioListener");
			if (listener != null)
				p = go.transform.position;
		}
		// PlaySound applies the sound option.
		PlaySound(p, SFX, 1.0f);
	}

	public virtual bool IsMusicPlaying()
	{
		return musicPlayer.isPlaying;
	}

	public virtual void PlayMusic(string levelName)
	{
		// Moves the volume 15% of the way toward its target before the clip starts.
		MusicLevel(1, 0.15f);
		// Four named scenes get ShadowMusic, and every other name gets BasicMusic.
		musicPlayer.clip = (levelName == "level1-3" || levelName == "level2-3" || levelName == "level3-3" || levelName == "Credits") ? ShadowMusic : BasicMusic;
		musicPlayer.Play();
	}

	public virtual void StopMusic()
	{
		musicPlayer.Stop();
	}

	public virtual void MusicLevel(float lvl, float k)
	{
		// With volume 0, target 0.3 and k 0.15, the result is 0.045.
		musicPlayer.volume = Mathf.Lerp(musicPlayer.volume, musicModifier * 0.3f * musicMenuOption, k);
	}

	public virtual void SetMusicModifier(float v)
	{
		musicModifier = v;
	}

	public virtual void SetSoundMenuOption(float v)
	{
		soundMenuOption = v;
	}

	public virtual void SetMusicMenuOption(float v)
	{
		musicMenuOption = v;
		// A k of 1 sets the volume straight to the new target.
		MusicLevel(1, 1);
	}

	public virtual float GetMusicMenuOption()
	{
		return musicMenuOption;
	}
}
