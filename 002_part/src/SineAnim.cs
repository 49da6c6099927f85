/*
 * Moves the rigidbody up and down around its start position along a sine wave.
 */
using UnityEngine;

public class SineAnim : MonoBehaviour
{
	public float amplitude = 2f*3;
	public float frequence = 1;
	public float timeOffset=0f;
Vector3 posInit;
  
	public new void Start ()
	{
		posInit = transform.position;
	}

	public new void FixedUpdate ()
	{
		// One full cycle takes 2 × frequence seconds, and amplitude is the peak offset.
		rigidbody.MovePosition (posInit + new Vector3 (0, Mathf.Sin ((Time.time+timeOffset) * Mathf.PI / frequence) * amplitude, 0));
	}
}
