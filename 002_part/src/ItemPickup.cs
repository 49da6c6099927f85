/*
 * Turns a collectible into a pickup that the player takes by coming close. Once its renderer
 * becomes visible, it finds the object tagged Player and checks the distance every fixed step.
 * When the player is near enough and picking is allowed, FakeOnTriggerEnter either retries four
 * seconds later or plays the sound and sends "Pick" to this object and Message with Value to the
 * player. Close-up items then line up on the HUD in slots set by the static _pendingItems counter,
 * which all pickups share, before shrinking toward the player.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class ItemPickup : MonoBehaviour
{
	public Transform FX_PickedUp;
	public AudioClip SFX_PickedUp;
	
	public string caption = string.Empty;
	
	/// <summary>
	/// Chooses between the HUD queue animation and an effect burst where the item lies.
	/// </summary>
	public bool closeUp = false;
	public string Message = "PickedCoin";
	public float Value;
	public bool _visible;
	public Transform _playerTransform;
	public Transform _itemPickupTransform;
	
	private NinjaController _playerController;
	
	/// <summary>
	/// Next free HUD slot, shared by every pickup; each instance's Start resets it to zero.
	/// </summary>
	[NonSerialized] static int _pendingItems;
	int _queuedItem = -1;
	
	/// <summary>
	/// Cleared on pickup and by DontPickupYet, so proximity alone cannot trigger the pickup twice.
	/// </summary>
	public bool _canBePicked = true;
	/// <summary>
	/// Real time of the last "Energy Already Full" message, so that message appears at most once
	/// every 4 seconds.
	/// </summary>
	public  float oldTime = 0;
	
	public virtual void Awake()
	{
	    _visible = false;
	}

	public virtual void Start ()
	{
	    _itemPickupTransform = transform;
	    _pendingItems = 0;
	}

	public virtual void DontPickupYet () 
	{
	    _canBePicked = false;
	}

	public virtual void OKToPickup () 
	{
	    _canBePicked = true;
	}

	public virtual void OnBecameVisible ()
	{
	    _visible = true;
	
	    if (!_playerTransform)
	    {
	        GameObject player = GameObject.FindWithTag("Player");
	        if (player) _playerTransform = player.transform;
	    }
	
	    if (_playerTransform)
	    {
	        _playerController = (NinjaController) _playerTransform.GetComponent("NinjaController");
	
	        StartCoroutine(UpdateWhenVisible());
	    }
	}

	public virtual void OnBecameInvisible ()
	{
	    _visible = false;
	}

	public virtual IEnumerator UpdateWhenVisible ()
	{
	    while (_visible)
	    {
	        // A squared distance under 4 means within 2 units, without taking a square root.
	        if (_canBePicked && (_playerTransform.position - _itemPickupTransform.position).sqrMagnitude < 4)
	        {
	            Component flyComp = gameObject.GetComponent("ItemFlyToPlayer");
	            if (flyComp) SendMessage("StopFlying");
	
	            // Waits for the whole pickup sequence and then ends polling; the retry paths start
	            // a new loop through RestartUpdateCoroutine.
	            yield return StartCoroutine(FakeOnTriggerEnter());
	            break;
	        }
	
	        yield return new WaitForFixedUpdate();
	    }
	}

	public virtual IEnumerator RestartUpdateCoroutine ()
	{
	    // If the item is no longer visible by then, the new loop exits at once.
	    yield return new WaitForSeconds(4);
	    StartCoroutine(UpdateWhenVisible());
	}

	public virtual IEnumerator FakeOnTriggerEnter()
	{
	    Transform ninja = _playerTransform;
	    NinjaController ninjaController = _playerController;
	
	    if (ninjaController.IsNinjaDead())
	    {
	        StartCoroutine(RestartUpdateCoroutine());
	    }
	    else if (Message == "PickedGreenGlass" && ninjaController.IsEnergyFull())
	    {
	        // Green glass is not taken while energy is full; only the message is throttled, and
	        // the retry always runs.
	        if ((Time.realtimeSinceStartup - oldTime) > 4)
	        {
	            oldTime = Time.realtimeSinceStartup;
	
	            GameObject.Find("Message").SendMessage("StartShowMessage", "Energy Already Full");
	        }
	        StartCoroutine(RestartUpdateCoroutine());
	    }
	    else
	    {
	        // Set before the first yield so that no other loop can pick the item again.
	        _canBePicked = false;
	        // Slot index on the HUD, so it sits at local x = 2 * slot.
	        _queuedItem = _pendingItems;
	        _pendingItems++;
	
	        SoundManager.Instance().PlayOneShot(SFX_PickedUp, 1.0f);
	
	        gameObject.SendMessage("Pick", SendMessageOptions.DontRequireReceiver);
	
	        ninja.SendMessage(this.Message, this.Value, SendMessageOptions.DontRequireReceiver);
	
	        if (closeUp)
	        {
	            if (caption != string.Empty) GameObject.Find("Message").SendMessage("StartShowMessage", caption);
	
	            // Parented to the HUD so the local positions below are in HUD space.
	            transform.parent = GameObject.FindWithTag("HUD").transform;
	
	            Transform pickedFX = (Transform)Instantiate(FX_PickedUp, new Vector3(transform.position.x, transform.position.y, -2.0f), Quaternion.identity);
	
	            // Each step covers 10% of the remaining gap, so after 20 steps about 12% of the
	            // gap is left.
	            for (int i = 0; i < 20; i++)
	            {
	
	                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0 + 2.0f * _queuedItem, 4, 1), 0.1f);
	                pickedFX.position = transform.position + new Vector3(0, 0, 1);
	                yield return new WaitForFixedUpdate();
	
	            }
	
	            // Each slot takes 60 steps to wait and 20 steps to move down. An item taken into
	            // slot 1 moves in (20), waits (60), moves to slot 0 (20) and waits (60): 160 fixed
	            // steps in all.
	            while (_queuedItem >= 0)
	            {
	                for (int i = 0; i < 60; i++)
	                {
	
	                    transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0 + 2.0f * _queuedItem, 4, 1), 0.1f);
	                    if (pickedFX) pickedFX.position = transform.position + new Vector3(0, 0, 1);
	                    yield return new WaitForFixedUpdate();
	
	                }
	
	                _queuedItem--;
	                Debug.Log("_queuedItem: " + _queuedItem);
	                if (_queuedItem < 0)
	                {
	                    break;
	                }
	
	                // The caption is shown again when a queued item reaches slot 0.
	                if (_queuedItem == 0 && caption != string.Empty) GameObject.Find("Message").SendMessage("StartShowMessage", caption);
	                for (int i = 0; i < 20; i++)
	                {
	
	                    transform.localPosition =
	                        Vector3.Lerp(transform.localPosition, new Vector3(0 + 2.0f * _queuedItem, 4, 1), 0.1f);
	                    if (pickedFX) pickedFX.position = transform.position + new Vector3(0, 0, 1);
	                    yield return new WaitForFixedUpdate();
	
	                }
	            }
	
	            _pendingItems--;
	            for (int i = 0; i < 20; i++)
	            {
	
	                // Shrinks x and y toward 0.01 and keeps z at 1 while moving toward the player.
	                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.01f, 0.01f, 1), 0.1f);
	                Vector3 scale = transform.localScale; scale.z = 1; transform.localScale = scale;
	                transform.position = Vector3.Lerp(transform.position, ninja.transform.position + new Vector3(0, 0, 1), 0.1f);
	                if (pickedFX) pickedFX.position = transform.position + new Vector3(0, 0, 0.1f);
	                yield return new WaitForFixedUpdate();
	
	            }
	        }
	        else
	        {
	            if (caption != string.Empty) GameObject.Find("Message").SendMessage("StartShowMessage", caption);
	            // Without close-up, the slot is freed at once.
	            _pendingItems--;
	            Instantiate(FX_PickedUp, transform.position + new Vector3(0, -0.5f, -0.5f), Quaternion.identity);
	        }
	
	        // The item vanishes now; its GameObject is removed 3 seconds later.
	        Destroy(renderer);
	        Destroy(gameObject, 3);
	    }
	    yield break;
	}
}
