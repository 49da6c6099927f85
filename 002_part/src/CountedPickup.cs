using UnityEngine;

/// <summary>
/// On a pickup that the level records count (a coin or a mask): ItemPickup sends "Pick" to its own
/// object when the player picks it, and one is counted for the current level.
/// </summary>
public class CountedPickup : MonoBehaviour
{
	public CountedObjectType CountedType = CountedObjectType.coin;

	public void Pick()
	{
		ObjectCounterManager.Add(CountedType, 1);
	}
}
