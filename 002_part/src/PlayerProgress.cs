using UnityEngine;

/// <summary>
/// On the player: NinjaController tells its own object of each score change, used life and kill,
/// and they are counted for the current level in ObjectCounterManager.
/// </summary>
public class PlayerProgress : MonoBehaviour
{
	public void ListenerAddScore(float v)
	{
		ObjectCounterManager.Add(CountedObjectType.score, (int) v);
	}

	public void ListenerUsedLife()
	{
		ObjectCounterManager.Add(CountedObjectType.usedLives, 1);
	}

	public void ListenerAddKill()
	{
		ObjectCounterManager.Add(CountedObjectType.kill, 1);
	}
}
