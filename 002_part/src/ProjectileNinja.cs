/*
 * Handles a thrown projectile's collisions. Hitting an enemy spawns a hit effect, sends ReceiveHit
 * to the enemy's master object and removes the projectile, while hitting a platform leaves it
 * stuck for four seconds before a vanish effect.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileNinja : MonoBehaviour {

	public Transform FX_HitEnemy;
	public Transform FX_Disappear;
	
	public AudioClip[] SFX_Hit;
	
	// Use this for initialization
	public virtual void Main () {
	
	}

	public virtual System.Collections.IEnumerator OnCollisionEnter (Collision collision)
	{
        float contactDownAngle = Vector3.Angle(collision.contacts[0].point - transform.position, -Vector3.up);

        if(NinjaController.IsEnemy(collision.gameObject)) {
			ContactPoint contact = collision.contacts[0];
			
			// Turns the effect so its right axis points along the contact normal.
			Quaternion rot = Quaternion.FromToRotation(Vector3.right, contact.normal);
			Vector3 pos = contact.point;
			Instantiate(FX_HitEnemy, pos, rot);
			
			GameObject MasterObject = NinjaController.GetCollisionMasterObject(collision);
			MasterObject.SendMessage("ReceiveHit", new HitInfo(gameObject, 1), SendMessageOptions.DontRequireReceiver);
			
			// Removing rigidbody and collider first stops further physics and collision callbacks
			// during the short delay before destruction.
			Destroy(rigidbody);
			Destroy(collider);
			transform.parent = collision.gameObject.transform;
			Destroy(gameObject,.01f);
		}
        else if (NinjaController.IsPlatform(collision.gameObject)) {
            Destroy(rigidbody);
            Destroy(collider);
            // Unity runs a collision handler that returns IEnumerator as a coroutine, so the stuck
            // projectile waits here without blocking.
            yield return new WaitForSeconds(4);
            Instantiate(FX_Disappear, transform.position + new Vector3(0,0,-.5f), Quaternion.identity);
            Destroy(gameObject, .01f);
        }
	}

}
