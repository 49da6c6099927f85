using UnityEngine;

/// <summary>
/// Keeps track of the characters of a level. Nothing registers characters yet, so unregistering
/// one has nothing to remove.
/// </summary>
public class CharactersManager : ManagerSingleton<CharactersManager>
{
	public void UnregisterCharacter(GameObject character)
	{
	}
}
