/*
 * Lists the player's abilities; numbering starts at one, so no member equals zero.
 */
using UnityEngine;

[System.Serializable]
public enum Ability {
	DoubleJump=1,
	TripleJump,
	InfiniteJump,

	FeatherFall,
	WallBounce,
	WallBounceCannon,
	
	Invincibility,
	
	Shield,
	
	Shuriken,
	Sword,
	SuperAttack,
	
	Spirit1,
	Speed,
	Shrink
}
