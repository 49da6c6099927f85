/*
 * Scrolls the object along x at its own speed and wraps it between xMin and xMax, so an object
 * that leaves one edge reappears at the other.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CloudDrift : MonoBehaviour
{
    public float xDrift;
    public float xRandom;
    public float xMin;
    public float xMax;

    public CloudDrift()
    {
        xDrift = -2f;
        xRandom = 1f;
        xMin = -667f;
        xMax = -202f;
    }

    public virtual void Start()
    {
        // With the defaults the speed lands between -3 and -1 units per second, so each cloud
        // moves left at its own rate.
        xDrift += Random.Range(-xRandom, xRandom);
    }

    public virtual void Update()
    {
        transform.position = new Vector3(transform.position.x + (xDrift * Time.deltaTime), transform.position.y, transform.position.z);
        if (!(transform.position.x >= xMin))
        {
            transform.position = new Vector3(xMax, transform.position.y, transform.position.z);
        }
        if (!(transform.position.x <= xMax))
        {
            transform.position = new Vector3(xMin, transform.position.y, transform.position.z);
        }
    }

    public virtual void Main()
    {
    }
}
