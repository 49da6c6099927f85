/*
 * Shared data types for menus and levels: a parameterless button callback, a button layout record
 * that carries its callback and enabled flag, and enums for level state, kind, world, counted
 * items and matte alignment.
 */
using UnityEngine;


// ---------------------------------------------------------------------------------------
public delegate void ButtonAction();

// ---------------------------------------------------------------------------------------
public struct ButtonData
{
	public float CenterX;
    public float CenterY;
    public float Height;
    public float Aspect;
    public ButtonAction Action;
    public bool Enabled;	

}



public enum LevelStatus
{
	locked = 0,
	unlocked,
	completed
}

public enum LevelType
{
	tutorial = 0,
	gameplay,
	story,
	system,
	special,
	loading, challenge
}

public enum LevelWorld
{
	world0 = 0,
	world1,
	world2,
	world3,
	world4,
	
	other
}

public enum CountedObjectType
{
	coin = 0,
	maskblue,
	maskgreen,
	maskgold,
	score,
	kill,
	usedLives,
	scarecrowJuggle,
	
	/// <summary>
	/// count equals 8, the number of kinds above it.
	/// </summary>
	count
}

public enum MatteAlignment
{
	center,
	bottom, top
}
