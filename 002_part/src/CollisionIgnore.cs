/*
 * Turns a trigger child into a pass-through zone. When the player, or a body on layer 9 or 10 as
 * the two flags allow, enters the trigger, that body stops colliding with the parent's collider
 * and with the trigger's sibling colliders, and leaving the trigger restores those collisions.
 * Entry drops the parent collision only if the body is below the trigger or playerOnly is set,
 * while exit re-enables it without that test. Events in a frame where the time scale changed are
 * dropped, using the oldTimeScale that Awake and Update keep.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CollisionIgnore : MonoBehaviour
{
    public bool playerOnly;
    public bool hurtCanPass;
    float oldTimeScale;
    
    public virtual void Awake()
    {
        oldTimeScale = Time.timeScale;
    }

    // Kept each frame, so only the trigger events of the frame the time scale changes are dropped.
    public virtual void Update()
    {
        oldTimeScale = Time.timeScale;
    }

    public virtual void IgnoreCollision(Collider c1, Collider c2, bool v)
    {
        // Skips the call when either object is inactive in the hierarchy, which leaves that pair's
        // earlier ignore state unchanged.
        if (c1.gameObject.activeInHierarchy && c2.gameObject.activeInHierarchy)
        {
            Physics.IgnoreCollision(c1, c2, v);
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        float previousTimeScale = oldTimeScale;
        oldTimeScale = Time.timeScale;
        if (Time.timeScale != previousTimeScale)
        {
            return;
        }
        if (other.gameObject.tag == "Player" || (other.gameObject.layer == 9 && !playerOnly) || (other.gameObject.layer == 10 && hurtCanPass))
        {
            // A body entering beneath the trigger passes through the parent, while one entering
            // from above still collides with it unless playerOnly is set.
            if (other.gameObject.transform.position.y < transform.position.y || playerOnly)
            {
                if (null != transform.parent.collider)
                {
                    IgnoreCollision(other.gameObject.collider, transform.parent.collider, true);
                }
            }
            // Siblings are ignored whatever the entrant's height, and the trigger's own transform
            // is skipped.
            foreach (Transform t in transform.parent)
            {
                if (t != transform && null != t.collider)
                {
                    IgnoreCollision(other.gameObject.collider, t.collider, true);
                }
            }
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
        if (other.gameObject.tag == "Player" || (other.gameObject.layer == 9 && !playerOnly) || (other.gameObject.layer == 10 && hurtCanPass))
        {
            if (null != transform.parent.collider)
            {
                IgnoreCollision(other.gameObject.collider, transform.parent.collider, false);
            }
            foreach (Transform t in transform.parent)
            {
                if (t != transform && null != t.collider)
                {
                    IgnoreCollision(other.gameObject.collider, t.collider, false);
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
