/*
 * Stores a respawn position, first the object's own, and returns the object there with zero
 * velocity once it falls below y -50.
 */
using UnityEngine;

public class Spawning : MonoBehaviour
{
	private Vector3 spawnPosition;

	public new void Start ()
	{
		SetSpawnPoint (transform.position);
	}

	public void SetSpawnPoint (Vector3 p)
	{
		spawnPosition = p;
	}

	public new void Update ()
	{
		if (transform.position.y < -50)
			Spawn ();
	}

	public void Spawn ()
	{
		rigidbody.velocity = Vector3.zero;
		transform.position = spawnPosition;
	}
}
