using UnityEngine;

/// <summary>
/// Play modes of AnimatedSprite.PlayAnimation, passed as an int: Loop wraps to the first frame,
/// Stop holds the last one.
/// </summary>
[System.Serializable]
public enum FrameAnim {
	Loop,
	Stop
}
