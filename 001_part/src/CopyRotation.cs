/*
 * Each frame, sets this object's rotation equal to fromObject's rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class CopyRotation :  MonoBehaviour
{
	public Transform fromObject;

	public virtual void  Update ()
	{
		transform.rotation = fromObject.rotation;
	}

	public virtual void  Main ()
	{
	}

}
