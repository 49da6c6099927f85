/*
 * Makes a spawned item hop upward, then home in on the player. Start sets an upward speed of 15
 * and a sideways push toward the player, and sends DontPickupYet. Once gravity brings the vertical
 * speed to zero or below, the item lerps toward the player every frame and sends OKToPickup, until
 * StopFlying is called.
 */
using UnityEngine;

public class ItemFlyToPlayer : MonoBehaviour {
    private GameObject _player;
    private Vector3 _velocity;
    private bool _stopFlying;

	// Use this for initialization
	void Start () {
        _player = GameObject.FindWithTag("Player");
        // The x speed is −2 times the clamped offset, plus up to ±2 jitter. An item 5 units right
        // of the player gets −4 plus jitter.
        _velocity = new Vector3(-2 * Mathf.Clamp(transform.position.x - _player.transform.position.x, -2, 2) + Random.Range(-2f, 2f), 15, 0);
        SendMessage("DontPickupYet");
	}
	
	public void StopFlying()
    {
        _stopFlying = true;
    }

    void LateUpdate()
    {
        if (!_stopFlying)
        {
            if (_velocity.y > 0)
            {
                _velocity += Physics.gravity * Time.deltaTime;
                transform.position += _velocity * Time.deltaTime;
            }
            else 
            {
                // Each frame this closes 10×deltaTime of the gap, which is about a sixth at 60
                // fps.
                transform.position = Vector3.Lerp(transform.position, _player.transform.position, 10 * Time.deltaTime);
                SendMessage("OKToPickup");
            }
        }
    }
}
