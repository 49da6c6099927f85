/*
 * Hands out items from Items in order when hit, up to MaxItems in total. Items with an ItemPickup
 * component fly to the player, and the rest are tossed in an arc by ThrowItem. Hits within 0.1 s
 * of the last accepted hit are ignored.
 */
using System;
using System.Collections;
using UnityEngine;

public class SlotMachine : MonoBehaviour
{
	public Transform[] Items;
	public int MaxItems;
	public AudioClip SFX_Give;
	private float receiveTime;
	int currentItem;
	public float ThrowAway = -2;
	public bool MultipleThrow = true;

	public new void Start ()
	{
		// A value of zero or less means one pass through the list.
		if (MaxItems <= 0) MaxItems = Items.Length;
	}

	public IEnumerator ReceiveHit (HitInfo hit)
	{
		if (Time.time - receiveTime > 0.1f && currentItem < MaxItems) {
			receiveTime = Time.time;
			// With MultipleThrow on, a hit of damage 3 gives three items 0.1 s apart, still
			// stopping at MaxItems.
			for(int i=0;i<(!MultipleThrow?1:hit.damage);i++){
			if (currentItem < MaxItems) {
					// The modulo wraps around the list when MaxItems exceeds its length.
					Transform item = Items [currentItem % Items.Length];
					if (item != null) {
						Transform t = Instantiate (item, transform.position + new Vector3 (0, 0, -.5f), Quaternion.identity) as Transform;
						t.parent = transform.parent;
						MonoBehaviour script = t.gameObject.GetComponent ("ItemPickup") as MonoBehaviour;
						if (script) {
							t.gameObject.AddComponent ("ItemFlyToPlayer");
						} else
							StartCoroutine (ThrowItem (t));
					}
					// The counter advances even for an empty slot.
					currentItem++;
					SoundManager.Instance().PlayOneShot(SFX_Give,2);
					yield return new WaitForSeconds (.1f);
					}
				}
		}
	}

	public IEnumerator ThrowItem (Transform t)
	{
		GameObject player = GameObject.FindWithTag ("Player");
		Vector3 direction = transform.position - player.transform.position;
		// direction.x is positive when the machine is right of the player, so the default -2
		// throws items toward the player's side. The vertical speed is fixed at 15.
		Vector3 v = new Vector3 (ThrowAway * Mathf.Clamp (direction.x, -2, 2) + UnityEngine.Random.Range (-2f, 2f), 15, 0);

		float floor = transform.position.y;

		t.position = new Vector3 (t.position.x, t.position.y, player.transform.position.z + .5f);
		// The collider stays off for the first three frames.
		if (t.gameObject.collider) t.gameObject.collider.enabled = false;

		// The arc lasts at most 100 frames and stops once the item drops below the machine's
		// height or is destroyed.
		for (int i = 0; i < 100; i++) {
			if (!t)
				break;
			if (i > 2 && t.gameObject.collider) t.gameObject.collider.enabled = true;
			v += Physics.gravity * Time.deltaTime;
			t.position += v * Time.deltaTime;
			if (t.position.y < floor)
				break;
			yield return null;
		}
		if (t && t.gameObject.collider) t.gameObject.collider.enabled = true;
	}
}
