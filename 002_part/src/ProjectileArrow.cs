/*
 * Decides what an arrow does when it hits something. On an enemy it bounces away under gravity and
 * is gone within about half a second. On a platform or the player it sticks: physics is removed,
 * the planted sprite is shown, and it follows the player or a moving platform; later it falls and
 * is destroyed. Anything else destroys it at once. Hurt plays an effect and a random sound at a
 * given object.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class ProjectileArrow : MonoBehaviour
{
	public Transform FX_Hurt;
	public AudioClip[] SFX_Hurt;
	public AudioClip SFX_Plant;
	/// <summary>
	/// Set by the enemy and platform branches so only the first such hit reacts.
	/// </summary>
	bool isPlanted;

public Vector3 MultiplyVector3(Vector3 v1, Vector3 v2)
{
	return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
}

public Vector3 DivideVector3(Vector3 v1, Vector3 v2)
{
	return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
}

public IEnumerator OnCollisionEnter(Collision collision)
{
	float contactDownAngle = Vector3.Angle(collision.contacts[0].point - transform.position, -Vector3.up);
	
	if(!isPlanted && NinjaController.IsEnemy(collision.gameObject))
	{
		isPlanted = true;
		Vector3 velocity = rigidbody.velocity;
		velocity.z = 0;
		rigidbody.velocity = velocity;
		// Pushes away from the enemy centre, scaled by 5: an arrow 1 unit right of the enemy gains
		// +5 on x.
		rigidbody.velocity = rigidbody.velocity + (transform.position - collision.gameObject.transform.position) * 5;
		velocity = rigidbody.velocity;
		velocity.y += 3;
		rigidbody.velocity = velocity;
		velocity = rigidbody.velocity;
		velocity.z = -1.2f;
		rigidbody.velocity = velocity;
		rigidbody.useGravity = true;
		// Physics parts go at 0.5s, the object 0.01s later.
		Destroy(rigidbody, 0.5f);
		Destroy(collider, 0.5f);
		Destroy(gameObject, 0.51f);
	}
	
	else if((!isPlanted && NinjaController.IsPlatform(collision.gameObject)) || collision.gameObject.tag == "Player" )
	{
		isPlanted = true;
		if(SFX_Plant)
		{
			SoundManager.Instance().PlaySound(transform.position, SFX_Plant, 1f);
		}
		Destroy(rigidbody);
		Destroy(collider);
		transform.Find("SpriteArrow").gameObject.SetActive(false);
		Transform ArrowPlanted = transform.Find("SpriteArrowPlanted");
		ArrowPlanted.renderer.gameObject.SetActive(true);	
		
		if(collision.gameObject.tag == "Player" || collision.gameObject.GetComponent("MovingPlatform") != null)
		{
			transform.parent = collision.gameObject.transform;
		}
		
		if(collision.gameObject.tag == "Player")
		{
			// Puts the sprite 1.5 units to the side the arrow landed on, flipped to face the
			// player.
			ArrowPlanted.localPosition = new Vector3((ArrowPlanted.position.x >= collision.gameObject.transform.position.x ? 1.5f : -1.5f), 0,0);
			Vector3 scale = ArrowPlanted.localScale;
			scale.x = (ArrowPlanted.position.x >= collision.gameObject.transform.position.x ? -1f : 1f) * Mathf.Abs(ArrowPlanted.localScale.x);
			ArrowPlanted.localScale = scale;
			transform.localPosition = Vector3.zero;
			
			// Player hits wait here and again below, 8 seconds in all.
			yield return new WaitForSeconds(4);
		}
		
		if(transform)
		{
			yield return new WaitForSeconds(4);
			transform.parent = null;
			Vector3 fallingSpeed = Vector3.zero;
			// With the rigidbody gone, the fall is moved by hand over 30 fixed steps, speed
			// growing by gravity each step.
			for (int i = 0; i < 30; i++)
			{
				fallingSpeed += Physics.gravity * Time.deltaTime;
				transform.position = transform.position + fallingSpeed * Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}
			Destroy(gameObject, 0.01f);
		}
	}
	else
	{
		Destroy(gameObject, 0.01f);
	}
}

public void Hurt(GameObject ninja)
{
	if(ninja)
	{
		Instantiate(FX_Hurt, ninja.transform.position + new Vector3(0,0,-2), Quaternion.identity);
		SoundManager.Instance().PlaySound(transform.position, SFX_Hurt[UnityEngine.Random.Range(0, SFX_Hurt.Length)], 1f);
	}
}
}
