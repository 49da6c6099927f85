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
	    // Scale grows with camera zoom: orthographicSize 10 doubles the starting scale, and 5
	    // keeps it.
	    float matteLayerIncrease = Camera.main.orthographicSize / 5.0f;
	
	    // A ratio of 0.5 moves the backdrop half as far as the camera, which gives parallax.
	    float _0; Vector3 __0 = transform.position; __0.x = _0 = (Camera.main.transform.position.x - offsetX) * offsetRatioX; transform.position = __0;
	    float _; Vector3 __ = transform.position; __.y = _ = (Camera.main.transform.position.y - offsetY) * offsetRatioY; transform.position = __;
	
	    float _2; Vector3 __2 = transform.localScale; __2.x = _2 = matteLayerIncrease * initScale.x; transform.localScale = __2;
	    float _3; Vector3 __3 = transform.localScale; __3.y = _3 = matteLayerIncrease * initScale.y; transform.localScale = __3;
	}
}
