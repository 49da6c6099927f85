/*
 * Trigger volume, tagged OutOfWorld in Start, that acts on what enters it. A Player is sent
 * Message with Value. An Enemy is unregistered and destroyed, and a Platform with a
 * Destructibleold component is destroyed; DestroyEnemy controls both destructions. Entries in a
 * frame where the time scale changed are ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class MessageTrigger : MonoBehaviour
{
	public string Message = "OutOfWorld";
	public float Value;
	public bool DestroyEnemy = true;
	private float oldTimeScale;
	
	public virtual void Start () { transform.gameObject.tag = "OutOfWorld"; }

	public virtual void Awake()
	{
	    oldTimeScale = Time.timeScale;
	}

	public virtual void Update()
	{
	    oldTimeScale = Time.timeScale;
	}

	public virtual void OnTriggerEnter (Collider other)
	{
	    // Skips the entry in the frame where Time.timeScale changed since the previous frame.
	    float previousTimeScale = oldTimeScale;
	    oldTimeScale = Time.timeScale;
	    if (Time.timeScale != previousTimeScale) return;
	
	    // The message goes to whatever FindWithTag("Player") returns, not to the collider's own
	    // object.
	    if (other.gameObject.tag == "Player")
	        GameObject.FindWithTag("Player").SendMessage(this.Message, this.Value, SendMessageOptions.DontRequireReceiver);
	    else if (other.gameObject.tag == "Enemy")
	    {
	        if (DestroyEnemy)
	        {
	            // The enemy is unregistered first, while the object still exists.
	            CharactersManager.Instance.UnregisterCharacter(other.gameObject);
	            Destroy(other.gameObject);
	        }
	    }
	    else if (other.gameObject.tag == "Platform")
	    {
	        if (other.gameObject.GetComponent("Destructibleold") != null && DestroyEnemy)
	            Destroy(other.gameObject);
	    }
	}
}
