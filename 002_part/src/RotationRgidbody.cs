/*
 * Holds a period setting; its fixed-step callback is empty, so the object does not move.
 */
using UnityEngine;

public class RotationRgidbody : MonoBehaviour
{
	public float period = 5;

	public new void FixedUpdate ()
	{
	}
}
