/*
 * Breaks the object after ReceiveMax hits. Each hit that comes more than 0.1 seconds after the
 * last counted one raises a counter, and objects without a rigidbody play a shake that jolts
 * rotation, position and scale and then eases them back. On the breaking hit the object spawns the
 * destruction effects, plays a sound, waits 0.2 seconds, destroys itself and spawns the optional
 * item. Start records the pose that Shake resets to and returns toward.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class Destructibleold : MonoBehaviour
{
    public Transform[] FX_Destroyed;
    public AudioClip SFX_Destroyed;
    public Transform Item;
    public int ReceiveMax;
    int ReceiveCount;
    GameObject hitter;
    GameObject ninja;
    Quaternion initRotation;
    Vector3 initPosition;
    Vector3 initScale;
    float receiveTime;

    public Destructibleold()
    {
        ReceiveMax = 5;
    }

    public virtual void Start()
    {
        ninja = GameObject.FindWithTag("Player");
        initRotation = transform.rotation;
        initPosition = transform.position;
        initScale = transform.localScale;
    }

    public virtual IEnumerator ReceiveHit(HitInfo hit)
    {
        GameObject owner = hit.hitter;
        // For example, hits at 1.00 and 1.05 count once, since the second gap is only 0.05.
        if (!(Time.time - receiveTime <= 0.1f))
        {
            receiveTime = Time.time;
            ReceiveCount = ReceiveCount + 1;
            hitter = owner;
            if (null == rigidbody)
            {
                StartCoroutine_Auto(Shake(owner.transform.position));
            }
            // Breaks on the ReceiveMax-th counted hit, once; with the default of 5, the fifth hit
            // destroys it.
            if (ReceiveCount == ReceiveMax)
            {
                foreach (Transform t in FX_Destroyed)
                {
                    // Effects spawn unrotated, offset by -0.5 in y and z from the object.
                    Transform instance = (Transform) Object.Instantiate(t, transform.position + new Vector3(0, -0.5f, -0.5f), Quaternion.identity);
                    if (null != rigidbody)
                    {
                        StartCoroutine_Auto(ApplyRigibodyVeclocity(instance));
                    }
                }
                SoundManager.Instance().PlayOneShot(SFX_Destroyed, 2f);
                if (null == rigidbody)
                {
                    StartCoroutine_Auto(Shake(owner.transform.position));
                }
                yield return new WaitForSeconds(0.2f);
                // Destroy takes effect at the end of the frame, so transform.position below still
                // gives the spot for the item.
                Object.Destroy(gameObject);
                if (null != Item)
                {
                    Object.Instantiate(Item, transform.position + Vector3.zero, Quaternion.identity);
                }
            }
        }
    }

    public virtual IEnumerator Shake(Vector3 pos)
    {
        // Resetting to the recorded pose first keeps repeated hits from stacking their
        // distortions.
        transform.rotation = initRotation;
        transform.position = initPosition;
        transform.localScale = initScale;
        Vector3 scale = transform.localScale;
        scale.z = 1f;
        transform.localScale = scale;
        float rot = 20f * Random.Range(-1f, 1f);
        Vector3 randPos = 0.3f * new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
        Vector3 vectToPos = (transform.position - GameObject.FindWithTag("Player").transform.position).normalized;
        // Scale grows across the line to the player. A player straight to the side, giving a
        // vector of (1, 0), stretches y by 1 to 2 units and leaves x as it was.
        Vector3 deltaScale = Random.Range(1f, 2f) * new Vector3(Mathf.Abs(vectToPos.y), Mathf.Abs(vectToPos.x), 0);
        Vector3 angles = transform.eulerAngles;
        angles.z = transform.eulerAngles.z + rot;
        transform.eulerAngles = angles;
        transform.position = transform.position + randPos;
        transform.localScale = transform.localScale + deltaScale;
        scale = transform.localScale;
        scale.z = 1f;
        transform.localScale = scale;
        yield return null;
        for (int i = 0; i < 10; i++)
        {
            if (null != transform)
            {
                // Ten steps that each close 20% of the gap leave about 0.8^10, roughly 11%, of the
                // jolt, so the pose ends near the start but not exactly on it.
                transform.rotation = Quaternion.Slerp(transform.rotation, initRotation, 0.2f);
                transform.position = Vector3.Lerp(transform.position, initPosition, 0.2f);
                transform.localScale = Vector3.Lerp(transform.localScale, initScale, 0.2f);
                scale = transform.localScale;
                scale.z = 1f;
                transform.localScale = scale;
            }
            yield return null;
        }
    }

    public virtual IEnumerator ApplyRigibodyVeclocity(Transform t)
    {
        Vector3 velocity = rigidbody.velocity;
        for (int i = 0; i < 30; i++)
        {
            if (null != rigidbody)
            {
                velocity = rigidbody.velocity;
            }
            // Each frame damps the velocity by 5% and moves the effect by the velocity read before
            // that damping. Over 30 frames the speed falls to about 0.95^30, near 21%.
            rigidbody.velocity = rigidbody.velocity * 0.95f;
            t.position = t.position + velocity * Time.deltaTime;
            yield return null;
        }
    }

    public virtual void Main()
    {
    }
}
