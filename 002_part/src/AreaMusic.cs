using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// Plays this object's AudioSource while the player is inside the trigger and enemies remain among
/// its children, lowering the main music by the same amount.
/// </summary>
[System.Serializable]
public class AreaMusic : MonoBehaviour
{
    bool playerIn;
    float targetVolume;
    int enemyCount;
    float oldTimeScale;
    bool tracking;
    
    public virtual void Awake()
    {
        oldTimeScale = Time.timeScale;
    }

    // Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
    public virtual void Update()
    {
        oldTimeScale = Time.timeScale;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Any event that arrives in a frame where the time scale differs from the one seen at the
        // previous frame is dropped, so entries and exits fired while time is being changed are
        // not counted.
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }
        enemyCount = GetComponentsInChildren(typeof(StateMachineAndMesh)).Length;
        if (other.gameObject.tag == "Player")
        {
            playerIn = true;
            // With no enemies left the area music stays silent, but the coroutine still runs and
            // feeds the modifier.
            targetVolume = (enemyCount <= 0 ? 0 : 1f);
            // An entry while the music still plays or fades keeps that coroutine, which follows
            // the new target from the current volume.
            if (!tracking) StartCoroutine_Auto(TrackVolume());
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }
        if (other.gameObject.tag == "Player")
        {
            playerIn = false;
            targetVolume = 0;
            SoundManager.Instance().SetMusicModifier(1f);
        }
    }

    public virtual IEnumerator TrackVolume()
    {
        tracking = true;
        audio.volume = 0;
        audio.Play();
        yield return new WaitForSeconds(Random.Range(0, 1f));
        // Keeps running after the player leaves until the volume has faded below 0.1, so the music
        // does not cut off abruptly.
        while (playerIn || audio.volume > 0.1f)
        {
            enemyCount = GetComponentsInChildren(typeof(StateMachineAndMesh)).Length;
            if (enemyCount <= 0)
            {
                targetVolume = 0;
            }
            // Fades out at 0.05 per tick and in at 0.005, ten times slower; the target is scaled
            // by the music menu option, so a zero option always fades out.
            audio.volume = Mathf.Clamp(audio.volume + (targetVolume * SoundManager.Instance().GetMusicMenuOption() <= audio.volume ? -0.05f : 0.005f), 0, 1f);
            // At volume 0.8 the main music modifier becomes 0.2, ducking it as the area music
            // rises.
            SoundManager.Instance().SetMusicModifier(1f - audio.volume);
            yield return new WaitForSeconds(0.1f);
        }
        SoundManager.Instance().SetMusicModifier(1f);
        audio.Stop();
        tracking = false;
    }

    public virtual void Main()
    {
    }
}
