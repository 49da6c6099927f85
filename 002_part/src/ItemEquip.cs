/*
 * When the player enters the trigger, spawns the equip effect 2.5 units in front in z, plays the
 * equip sound and sends Equip with this object to the player. Trigger events are dropped in any
 * frame where the time scale differs from the last recorded value.
 */
using UnityEngine;
using System;
using Boo.Lang;


[Serializable]
public class ItemEquip : MonoBehaviour
{
    public string Name = "FlyingRocket";
    public int Slot = 1;
    public Transform FX_Equip;
    public AudioClip SFX_Equip;
    float oldTimeScale;
    virtual public void Awake() { oldTimeScale = Time.timeScale; }
    // Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
    virtual public void Update() { oldTimeScale = Time.timeScale; }
    virtual public void OnTriggerEnter(Collider other)
    {
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        // Compares against the value from the last Update or trigger; for example, setting
        // timeScale to 0 makes that frame's entries ignored.
        if (Time.timeScale != previousTimeScale) return;
        if (other.gameObject.tag == "Player") //Ninja only
        {
            if (FX_Equip) Instantiate(FX_Equip, transform.position + new Vector3(0, 0, -2.5f), Quaternion.identity);
            if (SFX_Equip) SoundManager.Instance().PlayOneShot(SFX_Equip);
            GameObject.FindWithTag("Player").SendMessage("Equip", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
