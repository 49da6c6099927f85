/// <summary>
/// One entry of LevelManager's level table. _levelStatus changes as the player progresses; the other
/// fields are fixed when the table is built.
/// </summary>
public class Level
{
	public string _levelName;
	public string _description;
	/// <summary>
	/// The scene's index, as Application.LoadLevel takes it.
	/// </summary>
	public int _unityId;
	public LevelType _levelType;
	public LevelWorld _levelWorld;
	public LevelStatus _levelStatus;
	/// <summary>
	/// Empty when the level leads nowhere.
	/// </summary>
	public string _nextLevelName;
	public string _previousLevelName;

	public Level(string name, string description, int unityId, LevelType levelType, 
	             LevelWorld levelWorld, LevelStatus levelStatus, string nextLevelName, 
	             string previousLevelName)
	{
		_levelName = name;
		_description = description;
		_unityId = unityId;
		_levelType = levelType;
		_levelWorld = levelWorld;
		_levelStatus = levelStatus;
		_nextLevelName = nextLevelName;
		_previousLevelName = previousLevelName;
	}
}
