/*
 * Spins the object about z, one full turn every frequence seconds.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	public float frequence = 5;

	public new void FixedUpdate ()
	{
		transform.eulerAngles = new Vector3 (0, 0, transform.eulerAngles.z + Time.deltaTime * 360 / frequence);
	}
}
