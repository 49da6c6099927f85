/*
 * Parallax backdrop: each call to UpdateMatte sets the object's position from the main camera's
 * position minus the offsets, times the ratios. It scales width and height by the orthographic
 * size over 5, relative to the scale saved in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class MatteEnvironment : MonoBehaviour
{
	public float offsetRatioX = 0.5f;
	public float offsetRatioY = 0.5f;
	public float offsetX;
	public float offsetY;
	
	private Vector3 initScale = Vector3.one;
	
	public virtual void Start ()
	{
	    initScale = transform.localScale;
	}

	public virtual void UpdateMatte ()
	{
	    // A size of 10 gives a factor of 2, which doubles the starting scale.
	    float matteLayerIncrease = Camera.main.orthographicSize / 5.0f;
	
	    Vector3 movedX = transform.position; movedX.x = (Camera.main.transform.position.x - offsetX) * offsetRatioX; transform.position = movedX;
	    Vector3 movedY = transform.position; movedY.y = (Camera.main.transform.position.y - offsetY) * offsetRatioY; transform.position = movedY;
	
	    Vector3 scaledX = transform.localScale; scaledX.x = matteLayerIncrease * initScale.x; transform.localScale = scaledX;
	    Vector3 scaledY = transform.localScale; scaledY.y = matteLayerIncrease * initScale.y; transform.localScale = scaledY;
	}
}
